/*
 * Builds one node of a boolean condition tree made of hidden ScriptableObjects. A node either
 * holds a single TriggerCondition (count SINGLE, operator NONE or NOT) or a list of child nodes
 * (count MULTIPLE, operator AND or OR). The count and boolOperator setters adjust each other to
 * keep that pairing. Nodes link upward through parent, or through TEParent at the root, and
 * OnTriggerEvent sends a firing up those links toward the owning TriggerEvent. Every new node
 * needs init before use, because hasParent and OnTriggerEvent depend on the links it sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class TriggerConditionContainer : ScriptableObject {
	
	/// <summary>
	/// Backing value of isDirty. The boolOperator and count setters accept a change only while it
	/// reads false.
	/// </summary>
	[SerializeField]
	private bool isDirty_m = false;
	/// <summary>
	/// Nesting level: the root is 0, and addTriggerConditionContainer sets each child one level
	/// deeper. TriggerEvent.Load treats depth 0 as a root.
	/// </summary>
	[SerializeField]
	public int depth = 0;
	/// <summary>
	/// Index the child had in its parent's list when it was added. Removals do not renumber it.
	/// </summary>
	[SerializeField]
	public int listid = 0;
	
	/// <summary>
	/// Set when this node has fired. AND nodes read it on every child, and reset clears it.
	/// </summary>
	[SerializeField]
	public bool conditionIsTrue = false;
	[SerializeField]
	public TriggerCondition condition = null;
	
	[SerializeField]
	public TriggerEvent TEParent;
	
	[SerializeField]
	public TriggerConditionContainer parent;
	
	[SerializeField]
	private List<TriggerConditionContainer> triggerConditionContainers_m = null;
	[SerializeField]
	private TriggerEvent.OPERATOR boolOperator_m = TriggerEvent.OPERATOR.NONE;
	[SerializeField]
	private TriggerEvent.COUNT count_m = TriggerEvent.COUNT.SINGLE;
	
	public void OnGUI() { 
	
	}
	
	
	public bool hasParent{
		get{
			return parent!=null || TEParent!=null;
		}
	}
	
	public bool isDirty{
		get{
			return isDirty_m;
		}
		set{
		}
	}
	
	public List<TriggerConditionContainer> triggerConditionContainers{
		get{
			if(triggerConditionContainers_m==null){
				isDirty = true;
				triggerConditionContainers_m = new List<TriggerConditionContainer>();
				// A MULTIPLE node whose list is null is refilled with two fresh children, each
				// linked back to this node.
				if(count==TriggerEvent.COUNT.MULTIPLE){
					while(triggerConditionContainers_m.Count<2){
						triggerConditionContainers_m.Add(CreateInstance<TriggerConditionContainer>().init(null, this));
					}
				}
			}
			
			return triggerConditionContainers_m;			
		}
		set{
			if(triggerConditionContainers_m!=value){
				triggerConditionContainers_m = value;
				isDirty = true;
			}
		}
	}
	/// <summary>
	/// Adds one child one level deeper, then re-derives count from the new size: 1 child gives
	/// SINGLE, and 2 or more give MULTIPLE. Through the count setter, this can also change
	/// boolOperator.
	/// </summary>
	public void addTriggerConditionContainer(){
		TriggerConditionContainer tcc = CreateInstance<TriggerConditionContainer>();
		tcc.depth = depth+1;
		tcc.listid = triggerConditionContainers.Count;
		triggerConditionContainers_m.Add(tcc.init(null, this));
		if(triggerConditionContainers.Count==1){
			isDirty = false;
			count = TriggerEvent.COUNT.SINGLE;
		}else if(triggerConditionContainers.Count>1){
			isDirty = false;
			count = TriggerEvent.COUNT.MULTIPLE;
		}
		
		isDirty = true;
	}
	/// <summary>
	/// Removing down to one child collapses this node into the survivor. A shallow copy of it is
	/// pasted here, so this node takes its operator, condition, count and copied children. For
	/// example, an AND node with leaves A and B becomes a leaf holding a copy of A's condition when
	/// B is removed. Removing the last child sets count to NONE.
	/// </summary>
	public void removeTriggerConditionContainer(TriggerConditionContainer item){
		triggerConditionContainers.Remove(item);
		Destroy(item);
		if(triggerConditionContainers.Count==1){
			isDirty = false;
			pasteCopy(triggerConditionContainers[0].shallowCopy());
			isDirty = false;
			count = TriggerEvent.COUNT.SINGLE;
		}else if(triggerConditionContainers.Count==0){
			isDirty = false;
			count=TriggerEvent.COUNT.NONE;
		}
		isDirty = true;
	}
	
	/// <summary>
	/// Links the node to one kind of parent: TEParent for a tree root, parent for a nested node; if
	/// both are null it throws. It then sets count to SINGLE, gives the node a fresh condition and
	/// an empty child list, and returns this so creation and init can be chained.
	/// </summary>
	public TriggerConditionContainer init(TriggerEvent TEParent, TriggerConditionContainer parent){
		if(TEParent==null && parent==null){
			throw new Exception("TriggerEvent.TriggerConditionContainer.Constructor: Trying to create TriggerConditionContainer without parent.");
		}
		Debug.Log("TriggerEvent.TriggerConditionContainer counstructor called TEParent="+TEParent+" parent="+parent);
		this.TEParent = TEParent;
		this.parent = parent;
		count = TriggerEvent.COUNT.SINGLE;
		condition = CreateInstance<TriggerCondition>();
		condition.init(this);
		triggerConditionContainers = new List<TriggerConditionContainer>();
		return this;
	}
	
	/// <summary>
	/// Runs on creation and after deserialization. HideAndDontSave keeps the node out of the
	/// hierarchy and out of scene saving. A missing condition is recreated here.
	/// </summary>
	public void OnEnable(){
		hideFlags = HideFlags.HideAndDontSave;
		if(condition==null){
			condition = CreateInstance<TriggerCondition>();
			condition.init(this);
		}
		if(triggerConditionContainers==null){
			triggerConditionContainers = new List<TriggerConditionContainer>();
		}
	}
	/** Returns a shadow copy of this TriggerConditionContainer **/
	public TriggerConditionContainer shallowCopy(){
		// The copy keeps the same parent links as this node. Its condition and copied children
		// are parented to the copy.
		TriggerConditionContainer copy = CreateInstance<TriggerConditionContainer>();
		copy.init(this.TEParent, this.parent);
		copy.boolOperator = boolOperator;
		copy.isDirty = false;
		if(condition!=null){
			copy.condition = condition.shallowCopy();
			copy.condition.parent = copy;
			copy.isDirty = false;
		}
		copy.count = count;
		copy.isDirty = false;
		// Children are copied recursively, so the whole subtree is duplicated. Only the top copy's
		// parent links point into the original tree.
		if(triggerConditionContainers.Count>0){
			List<TriggerConditionContainer> copyList = new List<TriggerConditionContainer>();
			foreach(TriggerConditionContainer tcc in triggerConditionContainers){
				TriggerConditionContainer childCopy = tcc.shallowCopy();
				childCopy.parent = copy;
				copyList.Add(childCopy);
			}
			copy.triggerConditionContainers = copyList;
			copy.isDirty = false;
		}
		return copy;
	}
	
	/// <summary>
	/// The condition is copied, but the child list is taken by reference and stays shared with the
	/// pasted node. Both are parented to this node.
	/// </summary>
	public void pasteCopy(TriggerConditionContainer pasted){
		boolOperator = pasted.boolOperator;
		isDirty = false;
		if(pasted.condition!=null){
			condition = pasted.condition.shallowCopy();
			condition.parent = this;
		}else{
			condition = null;
		}
		isDirty = false;
		count = pasted.count;
		isDirty = false;
		triggerConditionContainers = pasted.triggerConditionContainers;
		foreach(TriggerConditionContainer tcc in triggerConditionContainers){
			tcc.parent = this;
		}
		isDirty = true;
	}
	
	/// <summary>
	/// Setting AND or OR forces count to MULTIPLE, which adds children up to two. Setting NONE or
	/// NOT forces a MULTIPLE node back to SINGLE. The count setter answers by correcting the
	/// operator, and the back-and-forth ends because each setter acts only when the value actually
	/// changes.
	/// </summary>
	public TriggerEvent.OPERATOR boolOperator{
		get{
			return boolOperator_m;
		}
		set{
			if(boolOperator_m!=value && !isDirty){
				boolOperator_m = value;
				switch(value){
					case TriggerEvent.OPERATOR.NONE:
					case TriggerEvent.OPERATOR.NOT:
						if(count==TriggerEvent.COUNT.MULTIPLE){
							count = TriggerEvent.COUNT.SINGLE;
						}
						break;
						
					case TriggerEvent.OPERATOR.AND:
					case TriggerEvent.OPERATOR.OR:
						if(count==TriggerEvent.COUNT.SINGLE || count==TriggerEvent.COUNT.NONE){
							count = TriggerEvent.COUNT.MULTIPLE;							
						}
						break;
					
					default:
						break;
				}
				isDirty = true;
			}
		}
	}
	
	/// <summary>
	/// Each count implies a set of operators: SINGLE or NONE allows only NONE or NOT, and MULTIPLE
	/// allows only AND or OR. The switch corrects the operator to match.
	/// </summary>
	public TriggerEvent.COUNT count{
		get{
			return count_m;
		}
		set{
			if(count_m!=value && !isDirty){
				count_m = value;
				switch(value){
					case TriggerEvent.COUNT.NONE:
						// NONE empties and drops the list, then falls through to SINGLE's operator
						// check. The next read of triggerConditionContainers creates a new empty
						// list.
						triggerConditionContainers.RemoveRange(0, triggerConditionContainers.Count);
						triggerConditionContainers = null;
						goto case TriggerEvent.COUNT.SINGLE;
						
					case TriggerEvent.COUNT.SINGLE:
						if(boolOperator!=TriggerEvent.OPERATOR.NOT && boolOperator!=TriggerEvent.OPERATOR.NONE){
							boolOperator = TriggerEvent.OPERATOR.NONE;
						}
						break;
						
					case TriggerEvent.COUNT.MULTIPLE:
						// Each add re-enters this setter through addTriggerConditionContainer, and
						// the loop stops once two children exist.
						while(triggerConditionContainers.Count<2){
							addTriggerConditionContainer();
						}
							
						if(boolOperator==TriggerEvent.OPERATOR.NOT || boolOperator==TriggerEvent.OPERATOR.NONE){
							boolOperator = TriggerEvent.OPERATOR.AND;
						}

						break;
					
					default:
						break;
				}
				isDirty = true;
			}
		}
	}
	
	/// <summary>
	/// Called by a condition or child node when it fires. NONE marks this node true and passes the
	/// signal straight up. AND passes it up only when every child has conditionIsTrue, and stops
	/// checking at the first false one.
	/// </summary>
	public void OnTriggerEvent(){
		// A parent container takes priority over TEParent, so a firing reaches the TriggerEvent
		// only from the root, which has no parent container.
		switch(boolOperator){
			case TriggerEvent.OPERATOR.NONE:
				conditionIsTrue = true;
				if(parent!=null){
					parent.OnTriggerEvent();
				}else if(TEParent!=null){
					TEParent.OnTriggerEvent();
				}else{
					// With neither link there is nowhere to deliver the firing, so the node's
					// state is logged before throwing.
					Debug.Log("ONTRIGGEREVENT NO PARENT INFO1: count="+Enum.GetName(typeof(TriggerEvent.COUNT), count)+", boolOperator="+Enum.GetName(typeof(TriggerEvent.OPERATOR), boolOperator));
					if(count==TriggerEvent.COUNT.SINGLE){
						Debug.Log("ONTRIGGEREVENT NO PARENT INFO2: triggerType="+Enum.GetName(typeof(TriggerEvent.TRIGGERTYPE), condition.triggerType)+", triggererType="+Enum.GetName(typeof(TriggerEvent.TIGGERERTYPE), condition.triggererType));
					}
					throw new Exception("TriggerConditionContainer has no parent");
				}
				break;
			
			case TriggerEvent.OPERATOR.NOT:
				conditionIsTrue=false;
				break;
				
			case TriggerEvent.OPERATOR.AND:
				conditionIsTrue = true;
				// With children that are true, false and true, the loop stops at the second child,
				// conditionIsTrue stays false, and nothing is sent up.
				foreach(TriggerConditionContainer container in triggerConditionContainers){
					conditionIsTrue = conditionIsTrue && container.conditionIsTrue;
					if(!conditionIsTrue){break;}
				}
				
				if(conditionIsTrue){
					if(parent!=null){
						parent.OnTriggerEvent();
					}else if(TEParent!=null){
						TEParent.OnTriggerEvent();
					}
				}
				break;
			
			case TriggerEvent.OPERATOR.OR:
				break;
			
			default:
				Debug.Log("TriggerEvent.TriggerConditionContainer: Unknown boolOperator");
				break;
		}
	}
	
	/// <summary>
	/// Clears the subtree depth-first, children before this node. A failing condition reset is
	/// logged and swallowed, so the exception does not reach the caller.
	/// </summary>
	public void reset(){
		foreach(TriggerConditionContainer tcc in triggerConditionContainers){
			tcc.reset();
		}
		conditionIsTrue = false;
		try{
			if(condition!=null){
				condition.reset();
			}
		}catch (Exception){
			Debug.Log("TriggerEvent: Condition reset failed");
		}
	}
}
