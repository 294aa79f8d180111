using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ANDREAI : AI {

    private bool wait, wait2, wait3;

    private List<Path> paths = new List<Path>();

    public ANDREAI() { }

    public override void Step() {
        for (int i = 0; i < paths.Count; i++) {
            if (!paths[i].getReached()) {
                paths[i].getPriority();
            } else {
                paths[i].getPath();
            }
        }
    }

    public override void Reset() {

        // List to hold the paths
        paths.Clear();

        // Path constructor is called, the current node being the start
        // No distance have been walked yet, so weight = 0
        Path path = new Path(this, start, 0, end);

        // Call the priority which will assess the best order of sides to go looking
        // for the destination
        path.getPriority();
        paths.Add(path);

    }

    /// <summary>
    /// One growing chain of cells; it steps to the first free neighbour in priority order and backs
    /// up one cell when none is free.
    /// </summary>
    private class Path {
        private ANDREAI ai;

        // One node of the list of nodes that compromises the path
        private NodeVector possible;

        // All the nodes of the list of nodes that compromises the path
        private List<NodeVector> nodes = new List<NodeVector>();

        // The nodes that were being considered, indifferent of being accepted or not in
        // the final path
        private List<NodeVector> wentNodes = new List<NodeVector>();

        // The total distance that has been walked
        private int weight;

        // The place where it would like to get
        private NodeVector destination;

        // Indicate whether the path has already reached the goal
        private bool reached;

        // Array for the sides that can be possibly taken by a node
        private int[] priority;

        private int k;

        // List of the past displacements that the node has taken;
        // The correct ones will remain
        private List<int> last_Weight = new List<int>();

        /// <summary>
        /// last_Weight starts with 0 so the first weight update can subtract the entry before the
        /// newest one.
        /// </summary>
        public Path(ANDREAI ai, NodeVector path, int weight, NodeVector destination) {
            this.ai = ai;
            nodes.Add(path);
            this.weight = weight;

            // So when the weight has to be corrected, there is something to be to removed
            // from the weight
            last_Weight.Add(0);
            this.destination = destination;
        }

        // Return whether it is or not in destination
        public bool getReached() {
            return reached;
        }


        // Return the final path
        public void getPath() {
            int i = 0;
            foreach (NodeVector node in nodes) {
                ai.changeColor(node, Color.blue);
                i++;
            }
            ai.Stop("BABY version " + i);
        }

        public void getPriority() {
            NodeVector current = new NodeVector(nodes[nodes.Count - 1].x, nodes[nodes.Count - 1].y);
            ai.changeColor(current, Color.green);

            // The possible arrays are the different combination of sides that the node can
            // acess, ordered by how directly they lead towards the destination.

            for (int i = 1; i < 9; i++) {

                if (current.x == destination.x) {

                    // If the node is already aligned with in the x, we only
                    // to make changes in the y plane, and we can decide in which
                    // direction to favor
                    if (current.y > destination.y) {
                        // Directions are numbered 1 to 8 as getNextNode maps them: 1 is up-right,
                        // 2 up, then round anticlockwise to 8 right.
                        priority = new int[] { 6, 7, 5, 8, 4, 1, 3, 2 };
                    } else if (current.y < destination.y) {
                        priority = new int[] { 2, 1, 3, 8, 4, 7, 5, 6 };
                    } else {
                        // The node is on the same x and y of the destination
                        reached = true;
                        return;
                    }

                } else if (current.x < destination.x) {
                    if (current.y < destination.y) {
                        priority = new int[] { 1, 8, 2, 7, 3, 6, 4, 5 };
                    } else if (current.y > destination.y) {
                        priority = new int[] { 7, 8, 6, 1, 5, 2, 4, 3 };
                    } else if (current.y == destination.y) {
                        priority = new int[] { 8, 1, 7, 6, 2, 5, 3, 4 };
                    }
                } else if (current.x > destination.x) {
                    if (current.y < destination.y) {
                        priority = new int[] { 3, 4, 2, 5, 1, 6, 8, 7 };
                    } else if (current.y > destination.y) {
                        priority = new int[] { 5, 4, 6, 3, 7, 2, 8, 1 };
                    } else if (current.y == destination.y) {
                        priority = new int[] { 4, 5, 3, 6, 2, 7, 1, 8 };
                    }
                }

            }

            // Creates more than one version of the current node to go to the possible happenings of priority
            for (int i = 0; i < 8; i++) {
                NodeVector position = getNextNode(current, i);

                // A cell already visited is never entered again; it is only painted red when it is
                // no longer part of the chain.
                if (wentNodes.Contains(position)) {
                    if (!nodes.Contains(position)) {
                        ai.changeColor(position, Color.red);
                    }
                } else if (!ai.isWall(position) && position.x != ai.getGridSize() && position.y != ai.getGridSize()
                    && position.x != 0 && position.y != 0) {
                    // Adding 999 ends the neighbour loop after the first cell accepted, so at most
                    // one cell is added per step.
                    i += 999;
                    int weight1 = pyto(position, destination);
                    nodes.Add(position);
                    wentNodes.Add(position);
                    last_Weight.Add(weight1);
                    // The previous estimate is swapped for the new one and 5 is added per move,
                    // e.g. 0 - 0 + 5 + 8 = 13 for a first step with estimate 8.
                    weight = weight - last_Weight[last_Weight.Count - 2] + 5 + weight1;
                    ai.changeColor(position, Color.blue);
                    if (position == destination) {
                        reached = true;
                    }

                }

                // If no possible node can be accepted, the algorithm takes into consideration that
                // the node previously should have different possible paths to go
                if (i == 7) {
                    // With only the start left nothing is removed, so the search stays at the
                    // start and logs every step.
                    if (nodes.Count == 1) {
                        Debug.Log("I CAN'T DO ANYTHING" + nodes.Count);
                    } else {

                        // It goes back to the previous node so it can take different options
                        NodeVector repeat = nodes[nodes.Count - 1];

                        // Cancels the for loop
                        i = 99;
                        int weight1 = pyto(repeat, destination);

                        // Erase the mistaken node from the current path being analized                
                        nodes.RemoveAt(nodes.Count - 1);
                        last_Weight.Add(weight1);
                        weight = weight - last_Weight[last_Weight.Count - 2] + 5 + weight1;
                        ai.changeColor(repeat, Color.green);
                        ai.changeColor(position, Color.red);
                    }
                }

            }
        }


        // Member to return the node for the respective side that is going to be analized trough getPriority
        public NodeVector getNextNode(NodeVector node, int i) {
            NodeVector result = new NodeVector(0, 0);

            // Creating the new nodes according to the sides available on the priority array
            switch (priority[i]) {

                case 1:
                    result = new NodeVector(node.x + 1, node.y + 1);
                    break;

                case 2:
                    result = new NodeVector(node.x, node.y + 1);
                    break;

                case 3:
                    result = new NodeVector(node.x - 1, node.y + 1);
                    break;

                case 4:
                    result = new NodeVector(node.x - 1, node.y);
                    break;

                case 5:
                    result = new NodeVector(node.x - 1, node.y - 1);
                    break;

                case 6:
                    result = new NodeVector(node.x, node.y - 1);
                    break;

                case 7:
                    result = new NodeVector(node.x + 1, node.y - 1);
                    break;

                case 8:
                    result = new NodeVector(node.x + 1, node.y);
                    break;
            }
            return result;
        }

        // Member to calculate diplacement between nodes
        public int pyto(NodeVector current, NodeVector destination) {
            int[] xy = new int[2];

            if (current.x > destination.x) {
                xy[0] = current.x - destination.x;
            } else {
                xy[0] = destination.x - current.x;
            }

            if (current.y > destination.y) {
                xy[1] = current.y - destination.y;
            } else {
                xy[1] = destination.y - current.y;
            }



            int a = xy[0] * xy[0];
            int b = xy[1] * xy[1];


            return Mathf.RoundToInt(Mathf.Sqrt(a + b));
        }
    }

}
