/*
 * Holds a graph of flight nodes for airborne enemies and answers which node is closest to a
 * transform and which chain of nodes leads from the player to an enemy. Nodes keep their
 * neighbours as index numbers, which FindNode resolves by scanning pathNodes. FindPaths builds
 * those links from line of sight between nodes, optionally with doors switched off first and
 * restored afterwards. FixedUpdate keeps nodeOnPlayer current, and GetPathToPlayer walks greedily
 * from that node toward the requested one, backing up out of dead ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArialPathMaster : MonoBehaviour {

    /// <summary>
    /// Serializable, so the node list and its links are stored with the component.
    /// </summary>
    [System.Serializable]
    public class ArialPathNode {
        public Vector3 position;
        public List<int> otherNodes;
        /// <summary>
        /// Identity used in otherNodes and FindNode; it is not the list position, and after
        /// removals the two can differ.
        /// </summary>
        public int index;

        public ArialPathNode(Vector3 _pos, int _index) {
            index = _index;
            position = _pos;
            otherNodes = new List<int>();
        }

        /// <summary>
        /// Rebuilds the links from scratch, linking to every other node whose segment is unblocked
        /// in both directions; the Contains check skips a second node that carries the same index.
        /// </summary>
        public void GetNodes(List<ArialPathNode> toSearch) {
            if (otherNodes == null) otherNodes = new List<int>();
            otherNodes.Clear();
            for (int i = 0; i < toSearch.Count; i++) {
                if (!otherNodes.Contains(toSearch[i].index) && toSearch[i] != this && TestPath(this, toSearch[i])) {
                    otherNodes.Add(toSearch[i].index);
                }
            }
        }

        bool TestPath(ArialPathNode start, ArialPathNode end) {
            // Casting both ways also catches a collider that one direction would start inside and
            // not report.
            if (Physics.Linecast(start.position, end.position, 65537)) return false;
            if (Physics.Linecast(end.position, start.position, 65537)) return false;
            return true;
        }
    }

    [HideInInspector]
    public List<ArialPathNode> pathNodes;

    /// <summary>
    /// Refreshed on every physics step from the player's transform.
    /// </summary>
    public ArialPathNode nodeOnPlayer;

    private void FixedUpdate() {
        nodeOnPlayer = GetClosestNodeOnTransform(PlayerReferences.instance.playerTransform);
    }

    /// <summary>
    /// The first pass finds the nearest node under 999 units. The second picks the nearest node
    /// with a clear line from t that is not linked to that nearest node, and returns it if one
    /// exists. Example: nearest A at 2 units is behind a wall, B at 5 units is visible but linked
    /// to A, and C at 6 units is visible and unlinked, so C is returned. If nothing is visible, A
    /// is returned.
    /// </summary>
    public ArialPathNode GetClosestNodeOnTransform(Transform t) {
        ArialPathNode closest = null;
        ArialPathNode finalNode = null;
        float dist = 999;
        for (int i = 0; i < pathNodes.Count; i++) {
            float tDist = Vector3.Distance(pathNodes[i].position, t.position);
            if (tDist < dist) {
                dist = tDist;
                closest = pathNodes[i];
                finalNode = closest;
            }
        }

        // Reset so that dist below 999 afterwards means the second pass found a node.
        dist = 999;
        for (int i = 0; i < pathNodes.Count; i++) {
            if (!Physics.Linecast(t.position, pathNodes[i].position, 1 | 1<<15)) {
                if (!closest.otherNodes.Contains(pathNodes[i].index)) {
                    float tDist = Vector3.Distance(pathNodes[i].position, t.position);
                    if (tDist < dist) {
                        finalNode = pathNodes[i];
                        dist = tDist;
                    }
                }

            }
        }

        if (dist < 999) closest = finalNode;

        return closest;
    }

    /// <summary>
    /// Among the neighbours of operatingNode that are not excluded, returns the one nearest the
    /// target with a clear line right now, or null if there is none.
    /// </summary>
    public ArialPathNode GetNextClosestNode(ArialPathNode operatingNode, ArialPathNode targetNode, List<ArialPathNode> excludedNodes) {
        ArialPathNode closest = null;
        float dist = 999;
        for (int i = 0; i < operatingNode.otherNodes.Count; i++) {
            ArialPathNode tempNode = FindNode(operatingNode.otherNodes[i]);
            bool contains = false;
            if (excludedNodes != null && excludedNodes.Count > 0) {
                for (int j = 0; j < excludedNodes.Count; j++) {
                    if (excludedNodes[j] == tempNode) {
                        contains = true;
                        break;
                    }
                }
            }

            if (contains) continue;

            float distTowardsTarget = Vector3.Distance(tempNode.position, targetNode.position);
            if (distTowardsTarget < dist) {
                // Checked again at run time because the links may have been built with doors
                // switched off.
                if (!Physics.Linecast(operatingNode.position, tempNode.position, 1 | 1<<15)) {
                    dist = distTowardsTarget;
                    closest = tempNode;
                }
            }
        }

        return closest;
    }

    bool SharesNode(ArialPathNode a, ArialPathNode b, ArialPathNode testing) {
         for (int i = 0; i < a.otherNodes.Count; i++) {
            bool sharesSame = false;
            if (a.otherNodes[i] == testing.index) {
                for (int j = 0; j < b.otherNodes.Count; j++) {
                    if (b.otherNodes[j] == testing.index) {
                        return true;
                    }
                }

                sharesSame = true;
            }

            if (sharesSame) break;
        }

        return false;
    }

    List<ArialPathNode> CleanPath(List<ArialPathNode> path, List<ArialPathNode> badNodes) {
        List<ArialPathNode> goodPath = new List<ArialPathNode>();

        int currentOnPlayerIndex = 0;

        for (int i = 0; i < path.Count; i++)
        {
            if (path[i] == nodeOnPlayer)
            {
                currentOnPlayerIndex = i;
            }
        }

        for (int i = 0; i < path.Count; i++) {
            int dynamicLength = currentOnPlayerIndex + i;
            if (dynamicLength >= path.Count) dynamicLength -= path.Count;
            if (goodPath.Contains(path[dynamicLength])) continue;
            for (int j = 0; j < path[dynamicLength].otherNodes.Count; j++) {
                if (path.Contains(FindNode(path[dynamicLength].otherNodes[j]))) {
                    goodPath.Add(path[dynamicLength]);
                    break;
                }
            }
        }

        for (int i = 0; i < path.Count; i++) {
            if (!goodPath.Contains(path[i])) {
                badNodes.Add(path[i]);
            }
        }

        for (int i = 0; i < path.Count; i++) {
            ArialPathNode mainNode = path[i];
            for (int j = 0; j < mainNode.otherNodes.Count; j++) {
                ArialPathNode candidate = FindNode(mainNode.otherNodes[j]);
                if (path.Contains(mainNode) && path.Contains(candidate)) {
                    for (int k = 0; k < candidate.otherNodes.Count; k++) {
                        ArialPathNode shouldBeSame = FindNode(candidate.otherNodes[k]);
                        if (path.Contains(mainNode) && path.Contains(candidate) && path.Contains(shouldBeSame) && SharesNode(mainNode, candidate, shouldBeSame)) {
                            float dist = Vector3.Distance(mainNode.position, shouldBeSame.position);
                            float candidateDist = Vector3.Distance(candidate.position, shouldBeSame.position);
                            if (dist < candidateDist) {
                                badNodes.Add(shouldBeSame);
                            }
                        }
                    }
                }
            }
        }

        foreach (var item in badNodes) {
            path.Remove(item);
        }

        return path;
    }

    /// <summary>
    /// Builds a path from the player's node to ourNode. Each step appends the unvisited neighbour
    /// nearest ourNode and excludes the node it left. At a dead end it excludes the current node,
    /// pops it and resumes from the new last node. count rises on every iteration, and once it
    /// reaches the node count ourNode is appended directly to end the loop. With 10 nodes, at most
    /// 10 iterations run.
    /// </summary>
    public ArialPathNode[] GetPathToPlayer(ArialPathNode ourNode) {

        List<ArialPathNode> path = new List<ArialPathNode>();
        List<ArialPathNode> excludedNodes = new List<ArialPathNode>();
        List<ArialPathNode> badNodes = new List<ArialPathNode>();
        ArialPathNode operatingNode = nodeOnPlayer;
        int count = 0;

        path.Add(operatingNode);
        
        while(!path.Contains(ourNode)) {
            ArialPathNode next = GetNextClosestNode(operatingNode, ourNode, excludedNodes);
            if (next == null) {
                excludedNodes.Add(operatingNode);
                // When only the start node remains, nothing is popped and the loop keeps counting
                // until the fallback appends ourNode.
                if (path.Count > 1) {
                    path.RemoveAt(path.Count - 1);
                    operatingNode = path[path.Count - 1];
                } 
                count++;
                if (count >= pathNodes.Count) {
                    path.Add(ourNode);
                }
                continue;
            }
            path.Add(next);
            excludedNodes.Add(operatingNode);
            operatingNode = next;
            count++;
            if (count >= pathNodes.Count) {
                path.Add(ourNode);
            }
        }

        if(path != null && path.Count > 0) return path.ToArray();
        return null;
    }

    /// <summary>
    /// With doorProof, every Door found is deactivated so links can pass through doorways, and each
    /// one's recorded active state is restored after linking.
    /// </summary>
    public void FindPaths(bool doorProof) {
        List<(GameObject, bool)> doorStatus = new List<(GameObject, bool)>();
        if (doorProof) {
            foreach (var item in FindObjectsOfType<Door>())
            {
                doorStatus.Add((item.gameObject, item.gameObject.activeInHierarchy));
                item.gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < pathNodes.Count; i++) {
            pathNodes[i].GetNodes(pathNodes);
        }
        foreach (var item in doorStatus)
        {
            item.Item1.SetActive(item.Item2);
        }
    }

    /// <summary>
    /// Linear scan by stored index; returns null when no node carries it.
    /// </summary>
    public ArialPathNode FindNode(int index) {
        for (int i = 0; i < pathNodes.Count; i++) {
            if (pathNodes[i].index == index) return pathNodes[i];
        }
        return null;
    }

    /// <summary>
    /// Starts at the node count and steps up until an unused index is found; for example, with
    /// indices 0, 1 and 3 it tries 3 and takes 4.
    /// </summary>
    public void AddNode(Vector3 pos) {
        int index = pathNodes.Count;
        while (FindNode(index) != null) {
            index++;
        }
        pathNodes.Add(new ArialPathNode(pos, index));
    }

    /// <summary>
    /// Strips the index from every neighbour list before removing the node, so no link points at an
    /// index FindNode can no longer resolve.
    /// </summary>
    public void RemoveNode(int index) {
        ArialPathNode _node = null;
        for (int i = 0; i < pathNodes.Count; i++) {
            if (pathNodes[i].index == index) {
                _node = pathNodes[i];
            }
        }

        if (_node == null) return;

        for (int i = 0; i < pathNodes.Count; i++) {
            if (pathNodes[i].otherNodes.Contains(_node.index)) pathNodes[i].otherNodes.Remove(_node.index);
        }

        pathNodes.Remove(_node);
        _node = null;
    }


}
