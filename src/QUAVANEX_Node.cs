/*
 * Holds a cell, the node it was reached from, a weight and a blacklisted flag.
 */
using UnityEngine;

public class QUAVANEX_Node {
    public QUAVANEX_Node prevNode;
    public NodeVector pos;
    public float weight;

    public bool blackListed;

    public QUAVANEX_Node(NodeVector pos, QUAVANEX_Node prevNode, float weight) {
        this.pos = pos;
        this.prevNode = prevNode;
        this.weight = weight;
    }
}
