/*
 * An empty MonoBehaviour with no fields and a constructor that does nothing.
 */
using UnityEngine;

public class PatternListItemDelegate : MonoBehaviour {
	
	public PatternListItemDelegate() {
	}
}
