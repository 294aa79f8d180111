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
        
    }

    public override void Reset() {

        // Setting up the first acting node as the goal itself to be able to go back through the nodes
        destination = start;

    }

    private List<NodeVector> look(NodeVector current) {
        List<NodeVector> lookedDirections = new List<NodeVector>();
        for (int i = 0; i < directions.Count; i++) {
            lookedDirections.Add(current + directions[i]);
        }
        return lookedDirections;
    }


    class Node {
        private int walked;
        private float weight;
        private int[] pos;
        private NodeVector current;

        /// <summary>
        /// The constructor is private, so only code inside Node can create one.
        /// </summary>
        private Node(int walked, NodeVector current) {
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
