/*
 * Holds a track piece's editor-set configuration and draws its editor gizmos. These are a red
 * cross, optional wireframes of box and sphere colliders, and yellow spheres at coin spots. It
 * also draws wire spheres at both exits and white polylines along the left and right barrier
 * nodes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GE_TrackPiece : MGBaseObject {
    /// <summary>
    /// Serializable so a list of it can be edited in the inspector; Range limits the chance slider
    /// to 0 to 1.
    /// </summary>
    [Serializable]
    public struct ObjectPositionRandomizer {
        public Transform objectPositionPickerParent;
        [Range(0f, 1f)]
        public float chanceOfAppearingInFirstPosition;
    }

    public bool showRedline = true;
    public bool showColliders;
    public float difficultyRampAdditional;

    public float coinChance = 0.25f;

    public GameObject forwardExit;
    public GameObject rearExit;

    public Transform coinPlacements;
    public Transform barriers;

    public bool isFrontCap;

    public Transform leftBarrierNodes;
    public Transform rightBarrierNodes;

    public bool doOnTrackCheck;
    public bool forceDifferentSubsequentPiece;

    public int difficultyRating = 1;
    public int progressionValue = 1;

    public bool macro;

    public bool canBeStartPiece;
    public float cameraHeightMod;
    public float cameraRearMod;
    public float cameraFOVMod;

    public Transform distanceNodes;

    [HideInInspector]
    public List<GE_DistanceAnchorNode> distanceNodeList = new List<GE_DistanceAnchorNode>();

    public List<Transform> subsequentInvalidList;

    public Transform decalsRandomizer;

    [SerializeField]
    public List<ObjectPositionRandomizer> objectPositionRandomizer;

    public Transform sceneRandomizerParent;

    public GE_LapTrigger lapTrigger;

    /// <summary>
    /// Recurses through the hierarchy and marks only leaf transforms with a yellow sphere of radius
    /// 0.5. An inactive non-leaf stops the descent below it, but an inactive leaf is still drawn
    /// because leaves are not checked.
    /// </summary>
    void handleCoinsGizmo(Transform tParent) {
        if (tParent.gameObject.activeSelf) {
            foreach (Transform t in tParent) {
                if (t.childCount == 0) {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawSphere(t.position, 0.5f);
                }
                else {
                    handleCoinsGizmo(t);
                }
            }
        }
    }

    void OnDrawGizmos() {
        if (showRedline) {
            Gizmos.color = Color.red;

            // Each line runs 2000 units; the two cross at the gizmo origin along X and Z.
            Gizmos.DrawLine(new Vector3(-1000, 0, 0), new Vector3(1000, 0, 0));
            Gizmos.DrawLine(new Vector3(0, 0, -1000), new Vector3(0, 0, 1000));
        }

        if (showColliders) {
            BoxCollider[] boxes = GetComponentsInChildren<BoxCollider>();

            foreach (BoxCollider box in boxes) {
                // Box center and size are local, so the matrix carries the collider's position,
                // rotation and lossy scale.
                Gizmos.matrix = Matrix4x4.TRS(box.transform.position, box.transform.rotation, box.transform.lossyScale);
                Gizmos.DrawWireCube(box.center, box.size);
            }

            SphereCollider[] spheres = GetComponentsInChildren<SphereCollider>();
            foreach (SphereCollider sphere in spheres) {
                // A unit sphere at the collider's center, scaled by lossyScale times the radius.
                // Non-uniform scale therefore shows as an ellipsoid.
                var s = sphere.transform.lossyScale * sphere.radius;
                Gizmos.matrix = Matrix4x4.TRS(sphere.transform.TransformPoint(sphere.center), sphere.transform.rotation, s);
                Gizmos.DrawWireSphere(Vector3.zero, 1f);
            }
            // Restores identity so the gizmos drawn after this are in world space.
            Gizmos.matrix = Matrix4x4.identity;
        }

        if (coinPlacements != null) {
            handleCoinsGizmo(coinPlacements);
        }

        // Marks both exits with radius-2 wire spheres in whichever colour was set last.
        Gizmos.DrawWireSphere(forwardExit.transform.position, 2f);
        Gizmos.DrawWireSphere(rearExit.transform.position, 2f);

        if (macro) {
            // Acts as a one-shot inspector toggle: it is cleared the first time gizmos draw.
            macro = false;
            GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();

            foreach (GameObject go in objs) {
            }
        }

        if (leftBarrierNodes != null) {
            Gizmos.color = Color.white;

            Transform prevNode = null;

            // Joins consecutive child nodes in hierarchy order; a single node draws no line, only
            // the end sphere.
            foreach(Transform node in leftBarrierNodes) {
                if(prevNode != null) {
                    Gizmos.DrawLine(node.position, prevNode.position);
                }

                prevNode = node;
            }

            // The sphere marks the last child node.
            if (prevNode != null) {
                Gizmos.DrawWireSphere(prevNode.position, 1f);
            }
        }

        if (rightBarrierNodes != null) {
            Gizmos.color = Color.white;

            Transform prevNode = null;

            foreach (Transform node in rightBarrierNodes) {
                if (prevNode != null) {
                    Gizmos.DrawLine(node.position, prevNode.position);
                }

                prevNode = node;
            }

            if (prevNode != null) {
                Gizmos.DrawWireSphere(prevNode.position, 1f);
            }
        }
    }
}
