/// <summary>
/// ShieldControler reads LEFT_STICK_X and RB by name through InputHelper.
/// </summary>
public enum PadAxis {
    LT, RT, DPPAD_X, DPAD_Y, LEFT_STICK_X, LEFT_STICK_Y, RIGHT_STICK_X, RIGHT_STICK_Y
}
public enum PadButton {
    A, B, X, Y, START, SELECT, LB, RB, LEFT_STICK_THUMB, RIGHT_STICK_THUMB,
}
