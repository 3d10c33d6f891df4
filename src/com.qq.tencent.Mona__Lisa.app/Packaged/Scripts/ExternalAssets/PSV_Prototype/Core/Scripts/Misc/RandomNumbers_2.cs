/*
 * Picks count distinct random integers from minValue up to, but not including, maxValue, once in
 * the constructor, and exposes them by index. Count is capped at the size of the range, so 0, 10
 * and 3 give three different values from 0 to 9.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomNumbers_2 {
	
	private int minValue;
	private int maxValue;
	private int count;
	private List<int> list = new List<int>();

	public RandomNumbers_2(int minValue=0, int maxValue=0, int count=1){

		if (maxValue <= 0 || minValue >= maxValue){
			Debug.Log("Warning! Mistake in RandomNumbers_2");
			return;
		}

		if (minValue < 0){
			this.minValue = 0;
		}
		else{
			this.minValue = minValue;
		}

		this.maxValue = maxValue;
		this.count = Math.Min(count, maxValue - this.minValue);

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
			// Bounds are checked against the capped count, so if the constructor rejected its
			// bounds, every index returns -1.
			if (i < 0 || i >= count){
				return -1;
			}
			
			return list[i];
		}
	}

	private void generateNumbers(){

		int rand_a = UnityEngine.Random.Range(minValue, maxValue);
		list.Add(rand_a);

		for (int i = 1; i < count; i++) {

			bool matched = false;

			do {

				matched = false;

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
