/*
 * Searches a grid path from start to end, one expansion per Step call, and colours cells as it
 * goes. Reset seeds the list with the start node. Each Step adds the free, unseen neighbours of
 * current_node, tried in an order turned towards the goal, and next_node then picks the
 * lowest-weight node that isn't blacklisted. Weight is only the straight-line distance to end, so
 * this is a greedy best-first search with no path cost. It stops at the goal, when the step budget
 * runs out or when no open node is left.
 */
using System.Collections.Generic;
using UnityEngine;

public class JARIAI : AI
{
    public static NodeVector[] DIRECTIONS = new NodeVector[]
    {
        new NodeVector( 0, 1), new NodeVector( 1, 1), new NodeVector( 1, 0), 
        new NodeVector( 1,-1), new NodeVector( 0,-1), new NodeVector(-1,-1), 
        new NodeVector(-1, 0), new NodeVector(-1, 1)
    };
    private List<QUAVANEX_Node> nodes;
    private QUAVANEX_Node current_node;
    private int step;

    public override void Reset()
    {
        step = 0;
        nodes = new List<QUAVANEX_Node>();
        current_node = new QUAVANEX_Node(start, null, getWeight(start));
        nodes.Add(current_node);
    }

    public override void Step()
    {
        step++;
        // The budget is 4 times the start-to-end distance: from (0,0) to (3,4) the distance is 5,
        // so the search stops at step 21.
        if (step > NodeVector.Distance(start, end) * 4)
        {
            Stop("Quavanex " + step);
            return;
        }

        if (current_node.pos == end)
        {
            // Follows prevNode links back to the start and colours every cell but the start;
            // length counts the links.
            QUAVANEX_Node back_node = current_node;
            int length = 0;
            while (back_node.prevNode != null)
            {
                changeColor(back_node.pos, new Color32(255, 143, 45, 255));
                back_node = back_node.prevNode;
                length++;
            }
            Stop("Quavanex " + length);
            return;
        }

        int myDir;
        // Finds the index of the sign vector towards end in DIRECTIONS; end was handled above, so
        // that vector is never (0,0).
        for (myDir = 0; myDir < 8; myDir++)
        {
            if (getDirection(current_node.pos) == DIRECTIONS[myDir])
            {
                break;
            }
        }

        bool canWeMove = false;
        // Offsets in DIRECTIONS order: straight ahead, then 45, 90 and 135 degrees to either side,
        // then backwards. From index 0, an offset of -1 wraps to 7, which is (-1,1).
        int[] values = new int[8] { 0, 1, -1, 2, -2, 3, -3, 4 };
        for (int i = 0; i < 8; i++)
        {
            int dirPos = myDir + values[i];
            if (dirPos < 0)
                dirPos += 8;
            if (dirPos > 7)
                dirPos -= 8;

            NodeVector pos = current_node.pos + DIRECTIONS[dirPos];
            // A cell must lie inside the square grid, not be a wall and not already be in the
            // list, so each cell enters the list at most once.
            if (pos.x >= 0 && pos.x <= getGridSize() - 1 && pos.y >= 0 && pos.y <= getGridSize() - 1 && !isWall(pos) && getNode(pos) == null)
            {
                changeColor(current_node.pos, Color.white);
                current_node.blackListed = true;
                nodes.Add(new QUAVANEX_Node(pos, current_node, getWeight(pos)));
                changeColor(pos, Color.yellow);
                canWeMove = true;
                // When the cell straight towards the goal is free, it is the only one added.
                if (i == 0)
                    break;
            }
        }

        if (!canWeMove)
        {
            current_node.blackListed = true;
            changeColor(current_node.pos, Color.red);
        }

        next_node();
    }

    private void next_node()
    {
        QUAVANEX_Node lowest_node = null;
        // Sorting on each call makes the first node that isn't blacklisted the lowest-weight one.
        nodes.Sort((QUAVANEX_Node a, QUAVANEX_Node b) =>
        {
            return a.weight.CompareTo(b.weight);
        });

        foreach (var node in nodes)
        {
            if (!node.blackListed)
            {
                lowest_node = node;
                break;
            }
        }

        if (lowest_node != null)
        {
            current_node = lowest_node;
            changeColor(current_node.pos, Color.blue);
            return;
        }

        Debug.Log("DAMNNN BOYYYYYY");
        Stop("Quavanex " + step);
    }

    private NodeVector getDirection(NodeVector node)
    {
        NodeVector dirNode = new NodeVector();
        if (end.x > node.x)
            dirNode.x = 1;
        if (end.x < node.x)
            dirNode.x = -1;
        if (end.y > node.y)
            dirNode.y = 1;
        if (end.y < node.y)
            dirNode.y = -1;
        return dirNode;
    }
    private QUAVANEX_Node getNode(NodeVector pos)
    {
        foreach (var node in nodes)
        {
            if (pos == node.pos)
                return node;
        }

        return null;
    }

    private float getWeight(NodeVector node)
    {
        // The +1 shifts every weight by the same amount, so it doesn't change their order.
        return NodeVector.Distance(node, end) + 1;
    }
}
