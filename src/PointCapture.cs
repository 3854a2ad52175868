/*
 * Runs a capture point whose outcome the master client alone decides. LateUpdate, on every client,
 * rebuilds the list of cars within distance of the point every timer seconds from ModeController's
 * car array. Update, only on the master and while isCanCheck holds, calls checkState about once a
 * second. checkState counts nearby cars per team, moves captureVal by captureSpeed depending on
 * which team is alone on the point and which state object is active, and sends the outcome through
 * ModeController. setState and setVal apply state, value and team, putting captureVal at 0 for
 * state 0 and at captureVal_Max otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointCapture : MonoBehaviour {


	public int idPoint;
	/// <summary>
	/// The index equals the owning team, since setState assigns captureTeam = state: 0 for none, 1
	/// and 2 for the teams.
	/// </summary>
	public GameObject[] states;
	public List<Car_Sync> players;
	public float captureVal;
	public float captureVal_Max;
	public int captureTeam;
	public float captureSpeed;
	public float captureTime;
	private float timerCheck;
	public bool isCanCheck = true;
	public float timer = 1;
	public float distance = 15;
	private Car_Sync carSync;
	public float captureVal_start;
	public bool isChangeVal;
	public int[] playersAsTeam;



	void Start () {
		
	}

	void Update () {
		if(!PhotonNetwork.isMasterClient || !isCanCheck)
		{
			return;
		}

		if(captureTime >= 0)
		{
			captureTime -= Time.deltaTime;
		}
		else
		{
			// The branch fires only once captureTime drops below zero, so each interval runs a
			// little over one second.
			captureTime = 1;
			checkState();
		}
	}

	void LateUpdate () {
		

		if(timerCheck > 0)
		{
			timerCheck -= Time.deltaTime;
		}
		else
		{
			timerCheck = timer;
			check();
		}
	}

	void check()
	{
		if(ModeController.instance != null)
		{
			if(ModeController.instance.carsGO != null)
			{
				for(int i = 0; i < ModeController.instance.carsGO.Length; i++)
				{
					if(ModeController.instance.carsGO[i] != null)
					{
						carSync =  ModeController.instance.carsGO[i].GetComponent<Car_Sync>();

						// Membership is decided here by distance alone: cars enter when closer
						// than distance and leave once at or beyond it.
						if(Vector3.Distance(transform.position, ModeController.instance.carsGO[i].transform.position) < distance)
						{
							
							if(!players.Contains(carSync))
							{
								
								players.Add(carSync);
							}
						}
						else
						{
							if(players.Contains(carSync))
							{
								
								players.Remove(carSync);
							}
						}
						
					}
				}
			}
		}
	}

	public void checkState()
	{
		captureVal_start = captureVal;

		// Car teams must be 1 or 2, or the index is out of range. Example: two team-1 cars and one
		// team-2 car give {2, 1}.
		playersAsTeam = new int[2];
		for(int i = 0; i < players.Count; i++)
		{
			playersAsTeam[players[i].team-1]++;
		}


		if(ModeController.instance.isBattle)
		{
			ModeController.instance.pointPlayers_Send(playersAsTeam);
		}
		
		isChangeVal = false;

		// For a neutral, unclaimed point, the first team alone on it claims it and starts filling.
		if((states[0].activeSelf) && (captureTeam == 0))
		{
			if((playersAsTeam[0] > 0) && (playersAsTeam[1] == 0))
			{
				captureTeam = 1;
				captureVal += captureSpeed;
				isChangeVal = true;
			}

			if((playersAsTeam[0] == 0) && (playersAsTeam[1] > 0))
			{
				captureTeam = 2;
				captureVal += captureSpeed;
				isChangeVal = true;
			}
		}	

		else if((states[0].activeSelf) && (captureTeam != 0))
		{

			if((captureTeam == 1) && (playersAsTeam[0] == 0) && (playersAsTeam[1] > 0))
			{
				captureVal -= captureSpeed;
				isChangeVal = true;
				
			}

			if((captureTeam == 2) && (playersAsTeam[0] > 0) && (playersAsTeam[1] == 0))
			{
				captureVal -= captureSpeed;
				isChangeVal = true;
			}

			if((captureTeam == 1) && (playersAsTeam[0] > 0) && (playersAsTeam[1] == 0))
			{
				captureVal += captureSpeed;
				isChangeVal = true;
				
			}

			if((captureTeam == 2) && (playersAsTeam[0] == 0) && (playersAsTeam[1] > 0))
			{
				captureVal += captureSpeed;
				isChangeVal = true;
				
			}
		}	


		// For a point owned by team 1, team 1 alone refills it and team 2 alone drains it; state 2
		// below mirrors this.
		if(states[1].activeSelf)
		{
			if((playersAsTeam[0] == 0) && (playersAsTeam[1] > 0))
			{
				captureVal -= captureSpeed;
				isChangeVal = true;
				
			}

			if((playersAsTeam[0] > 0) && (playersAsTeam[1] == 0))
			{
				captureVal += captureSpeed;
				isChangeVal = true;
			}
		}	

		if(states[2].activeSelf)
		{
			if((playersAsTeam[0] > 0) && (playersAsTeam[1] == 0))
			{
				captureVal -= captureSpeed;
				isChangeVal = true;
			}

			if((playersAsTeam[0] == 0) && (playersAsTeam[1] > 0))
			{
				captureVal += captureSpeed;
				isChangeVal = true;
			}
		}	
		// This block is skipped only when state 1 or 2 is active and both teams have the same
		// nonzero count. Example: owned with 2 against 2 sends nothing, while 2 against 1 goes on.
		if((!states[1].activeSelf && !states[2].activeSelf) || 
			((playersAsTeam[0] <= 0) || (playersAsTeam[1] <= 0) || 
			((playersAsTeam[0] > 0) && (playersAsTeam[1] > 0) && (playersAsTeam[0] != playersAsTeam[1])) ))
		{
				if(captureVal >= captureVal_Max)
				{
					
					// Clamps at the maximum and reports the capture for captureTeam. The return
					// skips the zero check below.
					captureVal = captureVal_Max;
					ModeController.instance.setPointCaptureTeamPoint_Send(new int[]{idPoint, captureTeam});
					ModeController.instance.setPointCapture_Send(string.Empty+idPoint, captureTeam);
					return;
				}
				else
				{
					// Sends a value update only if captureVal moved during this call.
					if(captureVal_start != captureVal)
					{
						ModeController.instance.setPointCaptureVal_Send(string.Empty+idPoint,string.Empty+captureVal,string.Empty+captureTeam);
					}

				
				}

		}


		// At zero or below, the point is reported as neutral (team 0).
		if(captureVal <= 0)
		{
			ModeController.instance.setPointCapture_Send(string.Empty+idPoint, 0);
		}
	}

	public void setState(int state)
	{
		for(int i = 0; i < states.Length; i++)
		{
			states[i].SetActive(false);
		}

		// state must be a valid index into states.
		states[state].SetActive(true);

		if(state == 0)
		{
			captureVal = 0;
		}
		else
		{
			captureVal = captureVal_Max;
		}

		captureTeam = state;
	}

	public void setVal(int val, int team)
	{
		captureVal = val;
		captureTeam = team;
	}
}
