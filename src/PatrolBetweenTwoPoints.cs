/*
 * Moves an object in straight lines through a list of waypoint transforms at constant speed,
 * pausing at points that have a stop time and looping a set number of times. Init aims at the
 * current target and records the distance to it. Update steps along that direction; when the
 * distance stops shrinking or falls under 0.01, it snaps onto the target and calls GoToNextStep to
 * pick the next one. When the loops run out, the object heads for the exit point and is destroyed
 * on arrival.
 */
using UnityEngine;

public class PatrolBetweenTwoPoints : MonoBehaviour {

	[SerializeField]
	public Transform[] m_Waypoints;
	[SerializeField]
	public float m_Speed=2.0f;
	[SerializeField]
	public float m_GoToFirstPointSpeed=10f;
	[SerializeField]
	public float[] m_StopTime;
	[SerializeField]
	public int[] m_ShootWhenStoppedAtPoint;
	[SerializeField]
	public int[] m_ShootBetweenPoints;
	[SerializeField]
	public bool m_DestroyOnLastWayPoint=false;

	/// <summary>
	/// A negative value loops forever, since only positive counts are decremented; reaching 0 sends
	/// the object to m_ExitPoint.
	/// </summary>
	[SerializeField]
	public int m_LoopCount=-1;
	
	[SerializeField]
	public Transform m_ExitPoint=null;
	[SerializeField]
	public Transform m_EnterPoint=null;
	public bool m_AutoInit=true;
	public bool m_DestroyItemOnReachLastWP=false;
	
	public bool m_WayEnded=false;
	public float m_CurStopTime=0f;
	
	public Transform m_CurrentTarget;
	public int m_CurrentTargetIndex;
	
	public Vector3 m_Dir;
	
	public float m_PreviousDist=0f;
	public bool m_Paused=false;
	
	public int m_WayCount=0;
	
	public bool m_Stopped = false;
	public int m_CurIndex=0;
	public bool m_Started = false;

	void Start()
	{
		if (m_AutoInit)
			Init (true);
	}


	/// <summary>
	/// Passing SetPoint false keeps an already chosen m_CurrentTarget, such as the exit point.
	/// </summary>
	public void Init(bool SetPoint=true)
    {
		m_Started = true;
		
		if (SetPoint)
			m_CurrentTarget = m_Waypoints [m_CurrentTargetIndex];
		
        m_Dir = m_CurrentTarget.position - transform.position;
        m_Dir.Normalize();
		
        m_PreviousDist = Vector3.Distance(transform.position,m_CurrentTarget.transform.position);
    }


	/// <summary>
	/// Copies every setting and runtime field from another patrol, moves to m_EnterPoint and
	/// re-aims. Init(true) then takes the target from m_Waypoints at the copied index, replacing
	/// the copied m_CurrentTarget.
	/// </summary>
	public void TrueInit(PatrolBetweenTwoPoints pat)
	{
		m_Waypoints = pat.m_Waypoints;
		m_StopTime = pat.m_StopTime;
		m_ShootWhenStoppedAtPoint = pat.m_ShootWhenStoppedAtPoint;
		m_ShootBetweenPoints = pat.m_ShootBetweenPoints;
		m_Speed = pat.m_Speed;
		m_GoToFirstPointSpeed = pat.m_GoToFirstPointSpeed;
		m_DestroyOnLastWayPoint = pat.m_DestroyOnLastWayPoint;
		m_LoopCount = pat.m_LoopCount;
		m_ExitPoint = pat.m_ExitPoint;
		m_EnterPoint = pat.m_EnterPoint;
		m_DestroyItemOnReachLastWP = pat.m_DestroyItemOnReachLastWP;
		m_WayEnded = pat.m_WayEnded;
		m_CurStopTime = pat.m_CurStopTime;
		m_CurrentTarget = pat.m_CurrentTarget;
		m_CurrentTargetIndex = pat.m_CurrentTargetIndex;
		m_Dir = pat.m_Dir;
		m_PreviousDist = pat.m_PreviousDist;
		m_Paused = pat.m_Paused;
		m_WayCount = pat.m_WayCount;
		m_AutoInit = pat.m_AutoInit;
		m_Stopped = pat.m_Stopped;
		m_CurIndex = pat.m_CurIndex;
		m_Started = pat.m_Started;
		transform.position = m_EnterPoint.position;
		Init (true);
	}

    // Update is called once per frame
    void Update ()
    {
		if (!m_Started || m_Paused)
			return;
		
		if (m_Stopped)
		{
			// While stopped nothing moves; the stop ends once the countdown set in GoToNextStep
			// reaches zero.
			if (m_CurIndex < m_StopTime.Length)
			{
				m_CurStopTime-= Time.deltaTime;
				if (m_CurStopTime <= 0f)
				{
					m_Stopped = false;
				}
			}
			return;
		}
		
		
		
		// The first leg, before any waypoint is reached, uses m_GoToFirstPointSpeed.
		if (m_WayCount == 0)
		{
			transform.position = transform.position + (m_Dir*m_GoToFirstPointSpeed) * Time.deltaTime;
		}
		else
		{
			transform.position = transform.position + (m_Dir*m_Speed) * Time.deltaTime;
		}
		
		
		float dist = Vector3.Distance(m_CurrentTarget.transform.position,transform.position);
		
		// A growing distance means the step overshot the target, so arrival is caught even when
		// one frame moves farther than the remaining distance.
		if (dist > m_PreviousDist || dist < 0.01f)
		{
			transform.position = m_CurrentTarget.transform.position;
			
			GoToNextStep();
			dist = Vector3.Distance(m_CurrentTarget.transform.position,transform.position);
		}
		
		m_PreviousDist = dist;
    }
    
    
    void GoToNextStep()
    {
		// Arriving at the exit point ends the patrol by destroying the object.
		if (m_CurrentTarget == m_ExitPoint)
		{
			Destroy (this.gameObject);
			return;
		}
		
		if (m_StopTime != null && m_CurrentTargetIndex < m_StopTime.Length && m_StopTime[m_CurrentTargetIndex] > 0f )
		{
			m_Stopped = true;
			m_CurStopTime = m_StopTime[m_CurrentTargetIndex];
		}
		
		m_CurIndex = m_CurrentTargetIndex;
		
		
		m_WayCount++;
		
        m_CurrentTargetIndex++;
		
        // Example: with 3 waypoints and m_LoopCount 1, leaving index 2 wraps to 0 and drops the
        // count to 0, so the next target is the exit point.
        if(m_CurrentTargetIndex >= m_Waypoints.Length)
        {
			if (m_DestroyItemOnReachLastWP)
			{
				Destroy (this.gameObject);
			}
			if (m_DestroyOnLastWayPoint)
			{
			    // Once m_WayEnded is set, later calls leave m_CurrentTarget unchanged.
			    m_WayEnded = true;
			}
			m_CurrentTargetIndex = 0;
			
			if (m_LoopCount > 0)
			{
				m_LoopCount--;
			}
        }
		
		if (!m_WayEnded)
		{
			
			if (m_LoopCount == 0)
			{
				m_CurrentTarget = m_ExitPoint;
				Init(false);
			}
			else 
			{
				m_CurrentTarget = m_Waypoints[m_CurrentTargetIndex];
				Init(true);
			}
		}
    }
	
	public void SetPaused(bool paused)
	{
		m_Paused = paused;
	}
	
	
	public void SetSpeed(float Speed)
	{
		m_Speed = Speed;
	}
	
	public void AddSpeed(float Speed)
	{
		m_Speed+= Speed;
	}
}
