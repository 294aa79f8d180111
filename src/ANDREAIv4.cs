using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ANDREAIv4 : AI {

    private bool reached;

    private List<Path> paths = new List<Path>();

    /// <summary>
    /// Expands the cheapest path each step into one new path per accepted neighbour, then drops
    /// those it beats.
    /// </summary>
    public override void Step() {
        List<Path> cutPaths = new List<Path>();
        List<Path> newPaths = new List<Path>();
        if (paths.Count > 0) {
            if (!reached) {
                List<NodeVector> possible = new List<NodeVector>();


                // Paints the tested nodes in red
                foreach (Path path in paths) {
                    foreach (NodeVector node in path.wentNodes) {
                        changeColor(node, Color.red);
                    }
                }
                foreach (NodeVector node in paths[0].nodes) {
                    changeColor(node, Color.blue);
                }
                // getPriority may remove dead-end cells from paths[0] before returning candidates.
                possible = paths[0].getPriority();
                cutPaths.Add(paths[0]);
                if (possible.Count > 0) {

                    // We create new paths for all the new possible nodes found using the first path
                    for (int i = 0; i < possible.Count; i++) {
                        // The result is not used.
                        paths[0].pyto(possible[i], end);
                        Path newPath = new Path(this, paths[0].getNodes(),
                            possible[i], paths[0].getWalked() + 0.1f, end);
                        newPaths.Add(newPath);
                        changeColor(possible[i], Color.blue);

                        if (possible[i] == end) {
                            reached = true;
                        }

                        // Deals with the superposition of tested paths
                        for (int j = 1; j < paths.Count; j++) {

                            // Only the newest cell of the new path is compared against the other
                            // paths.
                            if (paths[j].nodes.Contains(newPath.nodes[newPath.nodes.Count - 1])) {

                                if (paths[j].getWeight() > newPath.getWeight()) {
                                    for (int k = 0; k < paths[j].getNodes().Count; k++) {
                                        if (paths[j].nodes[k] ==
                                            newPath.nodes[newPath.nodes.Count - 1]) {

                                            // Amount of nodes of the other path after the shared node
                                            int nodesAfter = paths[j].nodes.Count - k;
                                            // Drops the other path only when its weight exceeds
                                            // the new one by more than twice its remaining cells
                                            // plus two, e.g. 3 cells need a gap over 10.
                                            if (paths[j].getWeight() - 2 * (nodesAfter + 2)
                                                > newPath.getWeight())
                                            {
                                                cutPaths.Add(paths[j]);
                                                for (int l = 0; l <
                                                    paths[j].getNodes().Count; l++) {
                                                    changeColor(paths[j].nodes[l],
                                                        Color.red);
                                                }
                                            }
                                            // The new path is discarded once it meets a heavier
                                            // path, even when that path is kept.
                                            newPaths.Remove(newPath);
                                        }
                                    }
                                } else {
                                    // A path reaching a cell already on a lighter path is not
                                    // kept.
                                    newPaths.Remove(newPath);
                                }
                            }
                        }
                    }
                } else {

                    // The paths that have previous nodes and did not find possible
                    // solutions are considered now and calculate the possibility of 
                    // the node being a mistake, therefore calling to follow another node
                    if (paths[0].nodes.Count != 0 && paths[0].nodes.Count > 2) {
                        NodeVector action = paths[0].nodes[paths[0].nodes.Count - 2];

                        Path path1 = new Path(this, paths[0].getNodes(),
                            action, paths[0].getWalked() + 0.1f,
                            end);
                        changeColor(action, Color.magenta);
                        newPaths.Add(path1);

                    }
                }

                // Re-arranges the path from least weight to most
                foreach (Path path in newPaths) {
                    paths.Add(path);
                }
                changeColor(paths[0].nodes[paths[0].nodes.Count - 1], Color.red);
                newPaths.Clear();
                // paths[0] is removed before sorting, so the expanded path is never expanded
                // again.
                paths.RemoveAt(0);
                // Sorting uses the weight field, which is set at construction and refreshed only
                // when getWeight is called.
                paths.Sort((Path x, Path y) => x.weight.CompareTo(y.weight));
                foreach (Path path in cutPaths) {
                    paths.Remove(path);
                }
                cutPaths.Clear();
            } else {
                foreach (Path path in paths) {
                    foreach (NodeVector node in path.nodes) {
                        changeColor(node, Color.red);
                    }
                }
                foreach (NodeVector node in paths[0].nodes) {
                    changeColor(node, new Color32(255, 22, 200, 255));
                    }
                Stop("ANDREA v4 " + paths[0].nodes.Count);
            }
        }
    }


    public override void Reset() {

        // badNode is static, so dead ends are shared by all paths and kept until the next Reset.
        Path.badNode.Clear();
        // List to hold the paths
        paths.Clear();
        reached = false;

        // Path constructor is called, the current node being the start
        // No distance have been walked yet, so the correction of the weight equals cero

        // Comparing the weight between paths is super immature right now
        Path path = new Path(this, new List<NodeVector>(), start, 0, end);
        paths.Add(path);

    }

    public void newPath(List<NodeVector> start, NodeVector newest, int weight) {
        Path path = new Path(this, start, newest, weight, end);
        paths.Add(path);
    }

    // Path is a concept of possible directions that the normal node could've taken
    // that is a possible to be the correct one in case the originally one was not.
    // Multiple possible paths are going to be tried at once, and distinguished by
    // their current appointed weights that have a built in correction that we like
    // to call walked.
    private class Path {

        // List to hold the patterns of tried moves
        public static List<NodeVector> badNode = new List<NodeVector>();

        // One node of the list of nodes that compromises the path
        private NodeVector possible;
        private AI ai;

        // Corrected weight that is distance + walked
        public float walked;

        // All the nodes of the list of nodes that compromises the path
        public List<NodeVector> nodes;

        // The nodes that were being considered, indifferent of being accepted or not in
        // the final path
        public List<NodeVector> wentNodes;

        private List<NodeVector> directions;

        // The total distance that has been weighted
        public float weight;

        // The distance, as in the exact amount of hypotenuses of unit
        // length needed for the node to reach the end
        private float distance;

        // The place where it would like to get
        private NodeVector destination;

        // Indicate whether the path has already reached the goal
        private bool reached;

        // Array for the sides that can be possibly taken by a node
        private int[] priority;

        private int k;

        // List of the past displacements that the node has taken;
        // The correct ones will remain
        private List<int> last_Weight;

        /// <summary>
        /// Copies the given cells so each path owns its own lists; walked is the cost so far and
        /// weight adds the distance to destination.
        /// </summary>
        public Path(AI ai, List<NodeVector> path, NodeVector newest, float walked, NodeVector destination) {
            nodes = new List<NodeVector>();
            wentNodes = new List<NodeVector>();
            directions = new List<NodeVector>{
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
            last_Weight = new List<int>();
            this.ai = ai;
            foreach (NodeVector node in path) {
                nodes.Add(node);
                wentNodes.Add(node);
            }
            nodes.Add(newest);
            wentNodes.Add(newest);
            // getPath runs before distance and destination are set, so it must only use nodes and
            // directions.
            getPath();
            distance = pyto(newest, destination);
            this.walked = walked;
            weight = distance + walked;
            this.destination = destination;
            ai.changeColor(newest, Color.blue);
        }

        // Return whether it is or not in destination
        public bool getReached() {
            return reached;
        }

        public float getWalked() {
            return walked;
        }

        public List<NodeVector> getNodes() {
            return nodes;
        }

        public float getWeight() {
            // This has to be here because when accessing the weight by properties, the previous
            // value of the distance is stored and never updated, which affected a lot the sorting function
            weight = distance + walked;
            return weight;
        }

        public float getDistance() {
            return distance;
        }

        public void setDistance(int d) {
            distance = d;
        }

        public void setWentNodes(List<NodeVector> p) {
            wentNodes = p;
        }

        // Basically get a chain of nodes and its respective child and reorganize them
        // trough distance
        public void getPath() {
            // Collects cells where the chain touches an earlier cell later on, skipping the loop
            // between; the result is only used for painting.
            List<NodeVector> shortcuts = new List<NodeVector>();
            shortcuts.Add(nodes[0]);
            for (int i = 1; i < nodes.Count; i++) {
                for (int j = 0; j < directions.Count; j++) {
                    NodeVector child = nodes[i] + directions[j];
                    if (i != nodes.Count - 1 && child != nodes[i-1] && child != nodes[i+1]) {
                        // Starts at k = Count so nodes[k - 1] stays inside the list.
                        for (int k = nodes.Count; k > i; k--) {
                            if (nodes[k - 1] == child) {
                                shortcuts.Add(child);
                                i = k -1;
                            }
                        }

                    }
                    
                    }                
            }

            foreach (NodeVector node in nodes) {
                ai.changeColor(node, Color.white);
            }

            foreach (NodeVector node in shortcuts) {
                ai.changeColor(node, Color.white);
            }
        }


        public List<NodeVector> getPriority() {
            List<NodeVector> possible = new List<NodeVector>();
            if (nodes.Count > 0) {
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
                            // Same 1 to 8 numbering as getNextNode: 1 up-right, 2 up,
                            // anticlockwise to 8 right.
                            priority = new int[] { 6, 7, 5, 8, 4, 1, 3, 2 };
                        } else if (current.y < destination.y) {
                            priority = new int[] { 2, 1, 3, 8, 4, 7, 5, 6 };
                        } else {
                            // The node is on the same x and y of the destination
                            reached = true;
                            // At the goal there is no neighbour left to look for.
                            return possible;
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

                for (int i = 0; i < 8; i++) {

                    NodeVector position = getNextNode(current, i);

                    if (ai.isWall(position)) continue;
                    // A cell is skipped when it is already on this path or marked as a dead end.
                    if (wentNodes.Contains(position) || badNode.Contains(position)) continue;

                    // One does not simply overpass the walls
                    if (position.x == ai.getGridSize() || position.y == ai.getGridSize()
                        || position.x == 0 || position.y == 0) continue;

                    possible.Add(position);

                    // The most direct side is taken on its own
                    if (i == 0) {
                        return possible;
                    }

                }

                // When no better way is found, one has to go back
                if (nodes.Count != 1 && possible.Count < 1) {
                    badNode.Add(nodes[nodes.Count - 1]);
                    ai.changeColor(nodes[nodes.Count - 1], Color.cyan);
                    nodes.RemoveAt(nodes.Count - 1);
                    possible = getPriority();
                }
            }
            return possible;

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
        public float pyto(NodeVector current, NodeVector destination) {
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


            return Mathf.Sqrt(a + b);
        }
    }

}
