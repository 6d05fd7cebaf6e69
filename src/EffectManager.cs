/*
 * Scene-wide effect spawner. Awake stores the instance that getInstance returns, and getInstance
 * gives null before that. Point effects are spawned at a position and tinted, slow effects are
 * spawned plainly, and zoom is started on an existing ZoomEffect.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour {
	public PointEffect mPointEffectRef;
	public SlowEffect mSlowEffect;
	public ZoomEffect mZoomEffect;	
	private static EffectManager sInstance = null;

	public static EffectManager getInstance(){
		return sInstance;	
	}

	void Awake(){
		sInstance = this;
	}

	public void instanciatePointEffect(Vector3 position, Color color){
		PointEffect pe = Instantiate (mPointEffectRef, position, Quaternion.identity);
		pe.setColor (color);
	}


	public void instanciateSlowEffect(){
		Instantiate (mSlowEffect);
	}

	public void startZoomEffect(Vector3 position){
		mZoomEffect.start (position);
	}
		
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}
}
