/*
 * Assigns rising sorting orders to registered canvases in the order they were added, after
 * dropping destroyed ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortingOrderGroup : MonoBehaviour {

	private List<Canvas> canvasStack = new List<Canvas>();

	public void Add(Canvas canvas){
		canvasStack.Add (canvas);
	}

	public void Refresh(int start, int increment){
		for (int i = canvasStack.Count - 1; i >= 0; i--) {
			if (!canvasStack [i]) {
				canvasStack.RemoveAt (i);
			}
		}
		for (int i = 0; i < canvasStack.Count; i++) {
			// With start 100 and increment 10, three canvases get 110, 120 and 130.
			canvasStack [i].sortingOrder = start + increment * (i + 1);
		}
	}
}
