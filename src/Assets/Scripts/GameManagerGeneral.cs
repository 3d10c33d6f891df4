/*
 * Generic base for per-scene game managers. It offers a singleton accessor over a static instance
 * field and links the car's Order and CarLeft events to the abstract MakeOrder and NewCar handlers
 * while the object is enabled. It also adds the reward to saved money and provides narration
 * helpers that pick a random voice clip. The static PlayAudio runs the caller's next step once the
 * clip's length plus half a second has passed. BackHangar completes the current task before it
 * loads the hangar scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Firebase;
using Firebase.Analytics;
using OBTAVEL_Prototype;

public abstract class GameManagerBase<T> : MonoBehaviour {
	[SerializeField]
	protected CarBase car;

	[SerializeField]
	protected List<SpriteTouchHandler> controllers;

	[SerializeField]
	protected int reward;

	[SerializeField]
	protected int countQuest;

	[SerializeField]
	protected bool audioPlay;

	protected static T instance;
	protected bool fq;

	public static T Instance
	{ get { return instance; }}

	public abstract void NewCar();
	public abstract void CarMoveAway();
	protected abstract void MakeOrder();
	protected abstract void ControllerHandler(SpriteTouchHandler obj);

	protected virtual void OnEnable()
	{
		// The null check lets a scene run without a car, and the matching check in OnDisable keeps
		// subscribing and unsubscribing paired.
		if (car == null)
			return;
		car.Order += MakeOrder;
		car.CarLeft += NewCar;
	}

	protected virtual void OnDisable()
	{
		if (car == null)
			return;
		car.Order -= MakeOrder;
		car.CarLeft -= NewCar;
	}

	protected virtual void GetReward()
	{
		GameSettings.SetGameMoney(GameSettings.GetGameMoney() + reward);
	}

	protected void BackHangar()
	{
		TaskIsComplete();
		SceneLoader.Instance.SwitchToScene(Scenes.Hangar, SceneLoader.TransitionMethod.Default);
	}

	protected void newClientAudio() {
		int rnd = 0;
		// Random.Range with int bounds excludes the maximum, so rnd is 0, 1 or 2, one value for
		// each case.
		rnd = UnityEngine.Random.Range(0,3);
		switch(rnd) {
			case 0:
			playAudio("n-17");
			break;
			case 1:
			playAudio("n-18");
			break;
			case 2:
			playAudio("n-19");
			break;
		}
	}


	public delegate void NextStep();
	
	public static void PlayAudio (Scenes name,NextStep nextStep)
	{	
		// rnd is 0 or 1. A scene that is not listed here plays nothing and nextStep is never
		// called.
		int rnd = UnityEngine.Random.Range(0, 2);
		if(name == Scenes.TireService) {
			if(rnd == 0)
			playAudio("n-8",nextStep);
			if (rnd == 1)
			playAudio("n-9",nextStep);
		}
		if(name == Scenes.Tuning) {
			if(rnd == 0)
			playAudio("n-1",nextStep);
			if (rnd == 1)
			playAudio("n-2",nextStep);
		}
		if(name == Scenes.CarWash) {		
			if(rnd == 0)
			playAudio("n-10",nextStep);
			if (rnd == 1)
			playAudio("n-11",nextStep);
		}
		if(name == Scenes.Workshop) {
			if(rnd == 0)
			playAudio("n-12",nextStep);
			if (rnd == 1)
			playAudio("n-13",nextStep);
		}
		if(name == Scenes.Refill) {
			if(rnd == 0)
			playAudio("n-6",nextStep);
			if (rnd == 1)
			playAudio("n-7",nextStep);
		}
		if(name == Scenes.Painting) {
			if(rnd == 0)
			playAudio("n-14",nextStep);
			if (rnd == 1)
			playAudio("n-15",nextStep);
		}
	}

	private void playAudio (string name) {
		AudioController.PlayStream(AudioController.ReaderSource, name);
	}
	
	private static void playAudio(string audioName,NextStep nextStep)
	{
		// The timer waits for the clip length plus 0.5 s and ignores Time.timeScale because of the
		// true argument, so it still fires while the game is paused.
		DOVirtual
			.DelayedCall(LanguageAudio.GetSoundByName(audioName).length + 0.5f, () => {
				nextStep();
			}, true);

		AudioController.PlayStream(AudioController.ReaderSource, audioName);
	}

	protected void TaskIsComplete () {
		GameSettings.TaskIsComplete();
	}
}
