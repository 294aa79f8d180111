/*
 * Best-first search from start to end over RENMERO_Node records. Each Step expands the current
 * node into unseen in-grid non-wall neighbours, tried from the end's direction outward, marks the
 * current node blacklisted, then moves to the lowest-weight node not blacklisted. A node's weight
 * is its straight-line distance to end plus its walked cost, 0.5 per move. Reaching end paints the
 * prevNode chain red; a step budget or an exhausted list stops the search.
 */
using System.Collections.Generic;
using UnityEngine;

public class ANDREAI_v2 : AI {

    /// <summary>
    /// Clockwise from up, so neighbouring entries are 45° apart and index arithmetic modulo 8
    /// rotates a direction.
    /// </summary>
    public static NodeVector[] DIRECTIONS = {
        new NodeVector(0, 1),
        new NodeVector(1, 1),
        new NodeVector(1, 0),
        new NodeVector(1, -1),
        new NodeVector(0, -1),
        new NodeVector(-1, -1),
        new NodeVector(-1, 0),
        new NodeVector(-1, 1)
    };

    private List<RENMERO_Node> nodes;
    private RENMERO_Node current_node;

    private int step;

    public override void Reset() {
        step = 0;
        nodes = new List<RENMERO_Node>();
        current_node = new RENMERO_Node(start, null, getWeight(start), 0);
        nodes.Add(current_node);
    }


    public override void Step() {

        step++;

        // The step budget grows with the start-to-end distance; exceeding it stops with the step
        // count.
        if (step > NodeVector.Distance(start, end) * 4) {
            Stop("Renmero " + step);
            return;
        }

        if (current_node.pos == end) {
            RENMERO_Node node = current_node;
            int count = 0;
            // The start node has no prevNode, so count covers every node after the start.
            while (node.prevNode != null) {
                changeColor(node.pos, new Color32(255, 0, 0, 255));
                node = node.prevNode;
                count++;
            }
            Stop("Renmero " + count);
            return;
        }


        // Finds the DIRECTIONS entry equal to the sign vector toward end; the current node is
        // never at end here, so a match exists.
        int dirIndex = 0;
        for (int i = 0; i < 8; i++) {
            if (getDirection(current_node.pos) == DIRECTIONS[i]) {
                dirIndex = i;
                break;
            }
        }

        bool createdNodes = false;

        // Fans out from the goal direction: straight, ±45°, ±90°, ±135°, then reverse. For
        // dirIndex 1 the indices are 1,2,0,3,7,4,6,5.
        int[] indexEdit = new int[8]{
          0, 1, -1, 2, -2, 3, -3, 4
        };

        for (int i = 0; i < 8; i++) {
            int index = dirIndex + indexEdit[i];
            if (index < 0) index += 8;
            if (index > 7) index -= 8;

            NodeVector pos = current_node.pos + DIRECTIONS[index];
            if (pos.x < 0 || pos.x > getGridSize() - 1
                || pos.y < 0 || pos.y > getGridSize() - 1) continue;

            if (isWall(pos)) continue;
            // Any position already in nodes, blacklisted or not, is never created again.
            if (getNode(pos) != null) continue;

            changeColor(current_node.pos, Color.white);
            current_node.blackListed = true;
            nodes.Add(new RENMERO_Node(pos, current_node, getWeight(pos), current_node.walked + .5f));
            changeColor(pos, Color.yellow);
            createdNodes = true;
        }

        // Whether or not children were made, the current node ends the step blacklisted and cannot
        // be picked again.
        if (!createdNodes) {
            current_node.blackListed = true;
            changeColor(current_node.pos, Color.magenta);
        }
        next_node();
    }

    void next_node() {
        RENMERO_Node node = null;
        // Ascending weight; the first node not blacklisted becomes current.
        nodes.Sort((RENMERO_Node a, RENMERO_Node b) => a.weight.CompareTo(b.weight));
        foreach (RENMERO_Node n in nodes) {
            if (n.blackListed) continue;
            node = n;
            break;
        }
        if (node != null) {
            current_node = node;
            changeColor(current_node.pos, Color.green);
        } else {
            Debug.Log("DAMNNN BOYYYYYY");
            Stop("Renmero " + step);
        }
    }

    /// <summary>
    /// Each component is -1, 0 or 1; from (3,3) toward (39,39) the result is (1,1).
    /// </summary>
    private NodeVector getDirection(NodeVector node) {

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

    private RENMERO_Node getNode(NodeVector pos) {
        foreach (RENMERO_Node node in nodes) {
            if (pos == node.pos) return node;
        }
        return null;
    }

    private float getWeight(NodeVector node) {
        return NodeVector.Distance(node, end);
    }


}
