/*
 * Makes a row of grid children scroll endlessly. Each frame, a child that has moved past one end
 * of the row is reparented to the grid and placed after the child at the opposite end. Awake
 * measures the spacing from the first two children sorted by name and sets the wrap-around limits
 * one spacing beyond the outermost children.
 */
using System.Linq;
using UnityEngine;

public class UILoopingGrid : MonoBehaviour
{
    public UIRoot uiRoot;
    public float repositionThreshold = 0.01f;
    public Transform[] children;

    private UIGrid grid;
    private float rightRepositionThreshold;
    private float leftRepositionThreshold;
    private float distanceBetweenChildren;

    public void Awake()
    {
        if (uiRoot == null)
        {
            uiRoot = this.gameObject.FirstAncestorOfType<UIRoot>();
        }

        children = this.gameObject.GetComponentsInChildren<Transform>();

        var childrenList = new System.Collections.Generic.List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            childrenList.Add(transform.GetChild(i).GetComponent<Transform>());
        }
        // Direct children only, sorted by name; at least two are needed for the spacing below.
        children = childrenList.OrderBy(item => item.name).ToArray();

        grid = this.gameObject.GetComponent<UIGrid>();

        // Example: children at world x 0, 1 and 2 give a spacing of 1, a left limit of -1 and a
        // right limit of 3.
        distanceBetweenChildren = children[1].position.x - children[0].position.x;
        leftRepositionThreshold = children[0].position.x - distanceBetweenChildren;
        rightRepositionThreshold = children[children.Length-1].position.x + distanceBetweenChildren;
    }

    public void Update()
    {
        foreach (var child in children)
        {
            // repositionThreshold adds a margin, so a child sitting exactly at a limit is not
            // moved.
            if (child.position.x < (leftRepositionThreshold - repositionThreshold))
            {
                addToRightSideOfGrid(child);
            }
            else if (child.position.x > (rightRepositionThreshold + repositionThreshold))
            {
                addToLeftSideOfGrid(child);
            }
        }
    }

    private void addToLeftSideOfGrid(Transform t)
    {
        Vector3 currentColliderSize = ((BoxCollider)t.collider).size;

        t.parent = grid.transform;

        float newX = leftmostChild().localPosition.x - currentColliderSize.x;
        t.localPosition = new Vector3(newX, 0, 0);
    }

    private void addToRightSideOfGrid(Transform t)
    {
        Vector3 currentColliderSize = ((BoxCollider)t.collider).size;

        t.parent = grid.transform;

        // The child's BoxCollider width is used as the step, so every child needs a BoxCollider.
        float newX = rightmostChild().localPosition.x + currentColliderSize.x;
        t.localPosition = new Vector3(newX, 0, 0);
    }

    private Transform rightmostChild()
    {
        return Radical.MaxBy(children, t => t.position.x);
    }

    private Transform leftmostChild()
    {
        return Radical.MinBy(children, t => t.position.x);
    }
}
