/*
 * Abstract base whose Click hook does nothing until a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class Clickable : AppObject {
	
	public virtual void Click() {

	}
}
