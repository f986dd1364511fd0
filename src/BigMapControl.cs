/*
 * The big map: its zone nodes, the roads between them and the object that walks the roads (the
 * avatar follows it). A click on a node walks the object there along the open roads, one road
 * animation after another; nowMoveCount counts the roads done of allMoveCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BigMapControl : MonoBehaviour
{
    // Where the moving object stands against the node it is at.
    static readonly Vector3 NodeOffset = new Vector3(0f, -1.75f, 1.75f);

    public List<Node> allNodes = new List<Node>();
    public List<MapPath> allPaths = new List<MapPath>();
    public Camera mainCamera;
    public GameObject moveObject;
    public float speed = 10f;
    public int nowMoveCount;
    public int allMoveCount;

    Node nowNode;
    List<Node> route = new List<Node>();
    List<MapPath> roads = new List<MapPath>();

    public Node FindNode(int zoneGUID)
    {
        foreach (Node node in allNodes)
        {
            if (node.ZoneDBFGUID == zoneGUID)
                return node;
        }
        return null;
    }

    public Node GetNowNode()
    {
        return nowNode;
    }

    // The open node nearest to where the moving object (or the avatar on it) stands.
    public void SetNowNode(Vector3 position)
    {
        float best = float.MaxValue;
        foreach (Node node in allNodes)
        {
            if (!node.gameObject.activeSelf)
                continue;
            float d = (node.transform.position + NodeOffset - position).sqrMagnitude;
            if (d < best)
            {
                best = d;
                nowNode = node;
            }
        }
    }

    public void SetCameraPathTarget(GameObject target)
    {
        moveObject = target;
    }

    // Walks to the node along the shortest chain of open roads.
    public void MoveTo(Node target)
    {
        if (!enabled || null == nowNode || target == nowNode || nowMoveCount < allMoveCount)
            return;
        Dictionary<Node, MapPath> via = new Dictionary<Node, MapPath>();
        via[nowNode] = null;
        Queue<Node> open = new Queue<Node>();
        open.Enqueue(nowNode);
        while (open.Count > 0 && !via.ContainsKey(target))
        {
            Node n = open.Dequeue();
            foreach (MapPath path in allPaths)
            {
                if (!path.gameObject.activeSelf || (path.begin != n && path.end != n))
                    continue;
                Node next = path.begin == n ? path.end : path.begin;
                if (via.ContainsKey(next) || !next.gameObject.activeSelf)
                    continue;
                via[next] = path;
                open.Enqueue(next);
            }
        }
        if (!via.ContainsKey(target))
            return;
        route.Clear();
        roads.Clear();
        for (Node n = target; via[n] != null; n = via[n].begin == n ? via[n].end : via[n].begin)
        {
            route.Insert(0, n);
            roads.Insert(0, via[n]);
        }
        allMoveCount = roads.Count;
        nowMoveCount = 0;
        PlayRoad();
    }

    void PlayRoad()
    {
        MapPath road = roads[nowMoveCount];
        StartCoroutine(Walk(moveObject.transform.position, route[nowMoveCount].transform.position + NodeOffset, road.cpBezierAnimator.animationTime));
        road.cpBezierAnimator.Play();
    }

    IEnumerator Walk(Vector3 from, Vector3 to, float time)
    {
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            moveObject.transform.position = Vector3.Lerp(from, to, t / time);
            yield return null;
        }
        moveObject.transform.position = to;
    }

    // A road's animation ended: stand on its far node and take the next road, if any.
    public void PlayPathEnd()
    {
        if (nowMoveCount >= allMoveCount)
            return;
        StopAllCoroutines();
        nowNode = route[nowMoveCount];
        moveObject.transform.position = nowNode.transform.position + NodeOffset;
        nowMoveCount++;
        if (nowMoveCount < allMoveCount)
            PlayRoad();
    }
}
