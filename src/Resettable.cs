/*
 * Base for components that must implement an abstract reset method.
 */
using UnityEngine;
 
public abstract class Resettable : MonoBehaviour {
   public abstract void reset();
}
