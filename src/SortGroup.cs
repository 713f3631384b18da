/*
 * Keeps a set of registered transforms and, on Sort, reorders them as siblings by layout position,
 * so later ones draw over earlier ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortGroup : MonoBehaviour {

	public HashSet<Transform> children = new HashSet<Transform>();

	public void AddChild(Transform child){
		children.Add (child);
	}

	public void RemoveChild(Transform child){
		children.Remove (child);
	}

	public void Sort(){
		List<Transform> list = new List<Transform> (children);
		list.Sort (Compare);
		for (int i = 0; i < list.Count; i++) {
			list [i].SetAsLastSibling ();
		}
	}

	/// <summary>
	/// Higher y comes first, then lower x: (0,10) precedes (0,5), and at equal y, x=1 precedes x=3.
	/// </summary>
	private int Compare(Transform a, Transform b){
		if (a.localPosition.y != b.localPosition.y) {
			return b.localPosition.y.CompareTo (a.localPosition.y);
		} else {
			return a.localPosition.x.CompareTo (b.localPosition.x);
		}
	}
}
