using UnityEngine;
using System.Collections.Generic;

public class ANDREAIv3 : AI {

    private bool reached;
	public static NodeVector destination;
    private List<Node> active_Nodes = new List<Node>(), inactive_Nodes = new List<Node>();

    // All the directions that a node can possibly be going in
    private List<NodeVector> directions = new List<NodeVector>{
		new NodeVector(0,1),
		new NodeVector(0,-1),
		new NodeVector(1,0),
        new NodeVector(0,0),
        new NodeVector(-1,0),
        new NodeVector(1,-1),
        new NodeVector(-1,1),
        new NodeVector(-1,-1),
        new NodeVector(1,1)
	};

    public override void Step() {
        if (active_Nodes.Count == 0) {
            Stop("ANDREA v3 " + inactive_Nodes.Count);
            return;
        }

        // The active node of lowest weight is expanded
        Node current = active_Nodes[0];
        foreach (Node node in active_Nodes)
            if (node.weight < current.weight) current = node;
        active_Nodes.Remove(current);
        inactive_Nodes.Add(current);
        changeColor(current.current, Color.white);

        if (current.current == destination) {
            reached = true;
            // Goes back to the end, each time to the neighbour that walked the least
            int cells = 0;
            for (Node back = current; back.current != end; cells++) {
                foreach (NodeVector pos in look(back.current))
                    foreach (Node node in inactive_Nodes)
                        if (node.current == pos && node.walked < back.walked) back = node;
                changeColor(back.current, Color.blue);
            }
            Stop("ANDREA v3 " + cells);
            return;
        }

        foreach (NodeVector pos in look(current.current)) {
            if (pos.x < 0 || pos.y < 0 || pos.x >= getGridSize() || pos.y >= getGridSize() || isWall(pos)
                || active_Nodes.Exists(node => node.current == pos) || inactive_Nodes.Exists(node => node.current == pos)) continue;
            active_Nodes.Add(new Node(current.walked + 1, pos));
            changeColor(pos, Color.yellow);
        }
    }

    public override void Reset() {

        // Setting up the first acting node as the goal itself to be able to go back through the nodes
        destination = start;
        reached = false;
        active_Nodes.Clear();
        inactive_Nodes.Clear();
        active_Nodes.Add(new Node(0, end));

    }

    private List<NodeVector> look(NodeVector current) {
        List<NodeVector> lookedDirections = new List<NodeVector>();
        for (int i = 0; i < directions.Count; i++) {
            lookedDirections.Add(current + directions[i]);
        }
        return lookedDirections;
    }


    class Node {
        public int walked;
        public float weight;
        private int[] pos;
        public NodeVector current;

        public Node(int walked, NodeVector current) {
            this.current = current;
            this.walked = walked;
            weight = walked + pyto();
       }
        public float pyto() {

            // Creates an array of the x distance and y distance between nodes
            int[] xy = new int[] { 
            current.x > ANDREAIv3.destination.x? 
            current.x - ANDREAIv3.destination.x : ANDREAIv3.destination.x - current.x,
            current.y > ANDREAIv3.destination.y?
            current.y - ANDREAIv3.destination.y : ANDREAIv3.destination.y - current.y};

            // And calculates the distance between the nodes
            int a = xy[0] * xy[0];
            int b = xy[1] * xy[1];
            return Mathf.Sqrt(a + b);
        }
    }

}
