/*
 * Runs the greedy grid search of JARIAI on a background thread. Reset aborts any earlier thread,
 * seeds the list with the start and launches ThreadStep, which expands nodes until it reaches the
 * goal, runs out of steps or has no open node left. Step does no searching; it only checks whether
 * current_node has reached end and then colours the path. Unlike JARIAI, every free neighbour is
 * added, no cells are coloured during the search, and weight has no +1.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class SUPER_AI : AI
{
    public static NodeVector[] DIRECTIONS = new NodeVector[]
    {
        new NodeVector( 0, 1), new NodeVector( 1, 1), new NodeVector( 1, 0), 
        new NodeVector( 1,-1), new NodeVector( 0,-1), new NodeVector(-1,-1), 
        new NodeVector(-1, 0), new NodeVector(-1, 1)
    };
    private List<RENMERO_Node> nodes;
    private RENMERO_Node current_node;
    private int step = 0;

    Thread thread;
    /// <summary>
    /// Loop flag for ThreadStep, cleared at the goal, at the step limit and when no node is left.
    /// </summary>
    bool running;

    public override void Reset()
    {
        if (thread != null)
            thread.Abort();
        step = 0;
        nodes = new List<RENMERO_Node>();
        current_node = new RENMERO_Node(start, null, getWeight(start), 0);
        nodes.Add(current_node);
        // Set before the thread starts, so its loop runs at least once.
        running = true;
        thread = new Thread(ThreadStep);
        thread.Start();
    }

    public override void Step()
    {
        if (current_node.pos == end)
        {
            RENMERO_Node back_node = current_node;
            int length = 0;
            while (back_node.prevNode != null)
            {
                changeColor(back_node.pos, new Color32(255, 0, 255, 255));
                back_node = back_node.prevNode;
                length++;
            }
            Stop("SUPER " + length);
        }
    }

    private void ThreadStep()
    {
        Debug.Log("Start Thread");
        while (running)
        {
            step++;
            // The budget is 4 times the start-to-end distance; a distance of 5 stops the loop at
            // step 21.
            if (step > NodeVector.Distance(start, end) * 4)
            {
                Stop("SUPER " + step);
                running = false;
                break;
            }
            // Leaves current_node at end, so that Step finds it there and draws the path.
            if (current_node.pos == end)
            {
                running = false;
                break;
            }

            int myDir;
            for (myDir = 0; myDir < 8; myDir++)
            {
                if (getDirection(current_node.pos) == DIRECTIONS[myDir])
                {
                    break;
                }
            }


            bool canWeMove = false;
            int[] values = new int[8] { 0, 1, -1, 2, -2, 3, -3, 4 };
            // All eight directions are tried in the same turned order with no early stop, so every
            // free, unseen neighbour joins the list.
            for (int i = 0; i < 8; i++)
            {
                int dirPos = myDir + values[i];
                if (dirPos < 0)
                    dirPos += 8;
                if (dirPos > 7)
                    dirPos -= 8;

                NodeVector pos = current_node.pos + DIRECTIONS[dirPos];
                if (pos.x >= 0 && pos.x <= getGridSize() - 1 && pos.y >= 0 && pos.y <= getGridSize() - 1 && !isWall(pos) && getNode(pos) == null)
                {
                    current_node.blackListed = true;
                    // walked grows by 0.5 per move along the chain, but only weight is used by the
                    // sort.
                    nodes.Add(new RENMERO_Node(pos, current_node, getWeight(pos), current_node.walked + 0.5f));
                    canWeMove = true;
                }
            }

            if (!canWeMove)
            {
                current_node.blackListed = true;
            }

            next_node();
        }

        Debug.Log("End Thread");
    }

    private void next_node()
    {
        RENMERO_Node lowest_node = null;
        // The first node that isn't blacklisted after sorting is the lowest-weight open node.
        nodes.Sort((RENMERO_Node a, RENMERO_Node b) =>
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
            return;
        }

        Debug.Log("DAMNNN BOYYYYYY");
        Stop("SUPER " + step);
        running = false;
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
    private RENMERO_Node getNode(NodeVector pos)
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
        return NodeVector.Distance(node, end);
    }
}
