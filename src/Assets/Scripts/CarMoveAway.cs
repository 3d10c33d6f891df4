/*
 * Hides the car and raises a static carMoveAway event; GetNewCar reactivates it later.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class CarMoveAway : MonoBehaviour {
	public static Action carMoveAway;

	public void CarMoveAwayReport() {
		gameObject.SetActive(false);
		if(carMoveAway != null)
			carMoveAway();
	}

	public void GetNewCar() {
		gameObject.SetActive(true);
	}
}
