/*
 * Builds a chain of RopeSegment objects between two player segments at startup. When the players
 * array is too short or has empty entries, the first two PlayerObjects found in the scene fill it.
 * Each new segment links back to the previous one through connectedTo[0] and is linked forward
 * from it through connectedTo[1]. Each player at the ends holds a single link to its neighbour. A
 * final pass resets the scale and rotation of each segment and calls Init on it.
 */
using UnityEngine;

public class CustomRopeSegmentSpawn : MonoBehaviour {
    public int ropeSegments;
    public float ropeLength;
    public float ropeStretchLength;
    public float stiffness;
    public float ropeDrag;
    public Vector3 offSet;
    public RopeSegment[] players;

    public Material LineRendererMaterial;

    RopeSegment[] ropeSegmentArr;

    void Start () {

        if (players.Length < 2 || players[0] == null || players[1] == null)
        {
            if (players.Length < 2)
            {
                players = new RopeSegment[2];
            }
            PlayerObject[] allPlayers = FindObjectsOfType<PlayerObject>();
            players[0] = allPlayers[0].GetComponent<RopeSegment>();
            players[1] = allPlayers[1].GetComponent<RopeSegment>();
        }
        
        ropeSegmentArr = new RopeSegment[ropeSegments];
        GameObject obj = new GameObject();
        RopeSegment target = obj.AddComponent<RopeSegment>();
        // These are per-segment limits: ropeLength 10 and ropeStretchLength 15 over 5 segments
        // give 2 and 3.
        target.distance = ropeLength / ropeSegments;
        target.maxDistance = ropeStretchLength / ropeSegments;
        target.stiffnes = stiffness;
        target.offset = offSet;
        target.drag = ropeDrag;
        target.connectedTo = new RopeSegment[2];
        target.connectedTo[0] = players[0];
        players[0].connectedTo = new RopeSegment[1];
        players[0].connectedTo[0] = target;
        target.lineRendMaterial = LineRendererMaterial;
        // Starts 1.5 units above the first player and 0.95 of a segment length to its right.
        obj.transform.position = players[0].transform.position + Vector3.up * 1.5f + Vector3.right * (ropeLength / ropeSegments) * 0.95f;
        // The first segment is initialised here and again in the final loop.
        target.Init();
        ropeSegmentArr[0] = target;
        // The players receive distance, stretch limit, stiffness and material, but not offset or
        // drag.
        target = players[0];
        target.distance = ropeLength / ropeSegments;
        target.maxDistance = ropeStretchLength / ropeSegments;
        target.stiffnes = stiffness;
        target.lineRendMaterial = LineRendererMaterial;
        for (int i = 1; i < ropeSegments; ++i)
        {
            obj = new GameObject();
            target = obj.AddComponent<RopeSegment>();
            target.distance = ropeLength / ropeSegments;
            target.maxDistance = ropeStretchLength / ropeSegments;
            target.stiffnes = stiffness;
            target.offset = offSet;
            target.drag = ropeDrag;
            target.connectedTo = new RopeSegment[2];
            target.connectedTo[0] = ropeSegmentArr[i - 1];
            ropeSegmentArr[i - 1].connectedTo[1] = target;
            target.lineRendMaterial = LineRendererMaterial;
            // Segment i sits (i + 1) × 0.95 segment lengths to the right, e.g. 1.9, 3.8 and 5.7
            // for a segment length of 2.
            obj.transform.position = players[0].transform.position + Vector3.up * 1.5f + Vector3.right * (ropeLength / ropeSegments) * (i + 1) * 0.95f;

            ropeSegmentArr[i] = target;
        }
        // Needs ropeSegments of at least 1, or these index lookups fail.
        ropeSegmentArr[ropeSegments - 1].connectedTo[1] = players[1];
        players[1].connectedTo = new RopeSegment[1];
        players[1].connectedTo[0] = ropeSegmentArr[ropeSegments - 1];
        target = players[1];
        target.distance = ropeLength / ropeSegments;
        target.maxDistance = ropeStretchLength / ropeSegments;
        target.stiffnes = stiffness;
        target.lineRendMaterial = LineRendererMaterial;

        for (int i = 0; i < ropeSegments; ++i)
        {
            ropeSegmentArr[i].transform.localScale = Vector3.one;
            ropeSegmentArr[i].transform.rotation = Quaternion.identity;
            ropeSegmentArr[i].Init();
        }
    }
	
	void Update () {

    }
}
