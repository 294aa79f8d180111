/*
 * Search node whose stored weight already adds walked, so sorting by weight ranks by estimate plus
 * path cost.
 */
using UnityEngine;

public class RENMERO_Node {
    public RENMERO_Node prevNode;
    public NodeVector pos;
    public float weight, walked;

    public bool blackListed;

    public RENMERO_Node(NodeVector pos, RENMERO_Node prevNode, float weight, float walked) {
        this.pos = pos;
        this.prevNode = prevNode;
        this.walked = walked;
        this.weight = weight + walked;
    }
}
