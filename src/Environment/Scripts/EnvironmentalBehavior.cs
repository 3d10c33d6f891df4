/*
 * Schedules background activity in the scene by listening to static events from Character and
 * CarMoveAway. A hidden car comes back after a random delay, hand-wave characters repeat their
 * wave, and a stopped character randomly resumes running, waves first, or waits. Delays come from
 * getRandomTime and run on DOTween timers that ignore time scale.
 */
using UnityEngine;
using DG.Tweening;

public class EnvironmentalBehavior : MonoBehaviour {
	[SerializeField]
	private CarMoveAway car;
	void OnEnable () {
		Character.stopMove += stopMoveCharacter;
		Character.stopAnimHandWaveShort += OnEndAnimHandWaveShort;
		CarMoveAway.carMoveAway += GetNewCar;
	}
	
	void OnDisable() {
		Character.stopMove -= stopMoveCharacter;
		Character.stopAnimHandWaveShort -= OnEndAnimHandWaveShort;
		CarMoveAway.carMoveAway -= GetNewCar;
	}

	void GetNewCar() {
		delayedCall(a => { 
			car.GetNewCar();
		});
	}
	
	public void OnEndAnimHandWaveShort (Character character) {
		delayedCall(a => { 
			character.HandWaveShort();
		});
	}
	
	void stopMoveCharacter(Character character) {
		// rnd is 0, 1 or 2: resume at once, wave and then resume after 3 to 5 s, or resume after 3
		// to 5 s.
		int rnd = Random.Range(0,3);
		switch (rnd) {
			case 0:
			character.MoveCherecter();
			break;
			case 1:
			character.HandWaveShort();
			delayedCall(a => { character.MoveCherecter();},3,6);
			break;
			case 2:
			delayedCall(a => { character.MoveCherecter();},3,6);
			break;
		}
	}

	int getRandomTime(int minValue = 1,int maxValue = 5) {
		
		// Reversed bounds give 0 and equal bounds give that value. The default 1 to 5 call yields
		// 1 to 4 because Range excludes the maximum.
		if(minValue > maxValue) {
			return 0;
		}
		
		if(minValue == maxValue) {
			return minValue;
		}
		
		int temp = Random.Range(minValue, maxValue);
		return temp;
	}

	delegate void Method(params object[] values);
	
	void delayedCall(Method method,int? minValue = null,int? maxValue = null) {
		if(minValue != null && maxValue != null) {
			DOVirtual.DelayedCall(getRandomTime((int)minValue,(int)maxValue), () => { method();}, true);
		}

		if(minValue == null || maxValue == null) {
			DOVirtual.DelayedCall(getRandomTime(), () => { method();}, true);
		}
	}
}
