/*
 * Builds a random ordering of every integer from minValue up to, but not including, maxValue, once
 * in the constructor, and exposes it by index. For example, 2 and 5 give 2, 3 and 4 in some order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomNumbers{
	
	private int minValue;
	private int maxValue;
	private List<int> list = new List<int>();

	public RandomNumbers(int minValue=0, int maxValue=0){

		// On rejected bounds the list stays empty, so Count is 0 and the indexer returns -1.
		if (maxValue <= 0 || minValue >= maxValue){
			Debug.Log("Warning! Mistake in RandomNumbers");
			return;
		}

		if (minValue < 0){
			this.minValue = 0;
		}
		else{
			this.minValue = minValue;
		}

		this.maxValue = maxValue;

		generateNumbers();
	}
	
	public int Count
	{
		get { return list.Count; }
	}	
	
	public int this[int i]
	{
		get
		{
			if (i < 0 || i >= list.Count){
				return -1;
			}

			return list[i];
		}
	}

	private void generateNumbers(){

		int rand_a = UnityEngine.Random.Range(minValue, maxValue);
		list.Add(rand_a);

		for (int i = 1; i < maxValue - minValue; i++) {

			bool matched = false;

			do {
				
				matched = false;
				
				// Redraws until it finds a value not yet in the list, which gets slower as the
				// list fills.
				rand_a = UnityEngine.Random.Range(minValue, maxValue);
				
				for (int j = 0; j < list.Count; j++) {
					if (list[j] == rand_a) {
						matched = true;
						break;
					}
				}
				
				if(!matched){
					list.Add(rand_a);
					break;
				}
				
			}while(matched == true);
		}

	}
}
