/*
 * Drives a train-window parallax from the camera's horizontal position. The camera's x offset from
 * this object is mapped into a 0–1 window between two marks and shaped by a curve. The result is
 * the speed factor for every ParallaxSet and for the sky-box scroll. The same window position
 * starts and stops the train sounds once each. Each ParallaxSet slides its transforms left and
 * wraps any that pass its left edge back to the right, giving an endless row.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainParallax : MonoBehaviour
{
    public float parallaxStartPosX;
    public float parallaxEndPosX;

    public AnimationCurve parallaxCurve;
    public ParallaxSet[] sets;

    public float bgParallaxSpeed;

    bool audioPlaying;
    bool audiofinished;

    const float audioStartValue = 0.05f;
    const float audioStopValue = 0.9f;

    private void OnEnable()
    {
        for (int i = 0; i < sets.Length; i++)
        {
            sets[i].Init();
        }
    }

    private void Update()
    {
        float cameraDistFromTrain = (CameraScript.instance.m_cam.transform.position - transform.position).x;
        // Example: start 0, end 20 and a camera 5 units right of this object give 0.25. Outside
        // [0, 1) the sets stop moving and the sky-box speed keeps its last value.
        float curveTime = ((cameraDistFromTrain - parallaxStartPosX) / (parallaxEndPosX - parallaxStartPosX));
        if (curveTime >= 0 && curveTime < 1)
        {
            float posT = parallaxCurve.Evaluate(curveTime);
            for (int i = 0; i < sets.Length; i++)
            {
                sets[i].Update(posT);
            }

            SkyBoxTile.parallaxSpeed = posT * bgParallaxSpeed;

            // Sound runs as a one-way sequence: past 0.05 both start clips play, and past 0.9 the
            // stop clip plays and the loop ends. audiofinished is never cleared in this class, so
            // the sequence does not replay.
            if (!audiofinished)
            {
                if (!audioPlaying)
                {
                    if (curveTime >= audioStartValue)
                    {
                        AudioController.Play("SFX_Train_Starting");
                        AudioController.Play("SFX_Train_Running_Lp");
                        audioPlaying = true;
                    }
                }
                else
                {
                    if (curveTime >= audioStopValue)
                    {
                        AudioController.Play("SFX_Train_Stopping");
                        AudioController.Stop("SFX_Train_Running_Lp");
                        audiofinished = true;
                    }
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Vector3 a = EdUtils.AddX(this.transform.position, parallaxStartPosX);
        Gizmos.DrawLine(EdUtils.AddY(a, -100), EdUtils.AddY(a, 100));
        Vector3 b = EdUtils.AddX(this.transform.position, parallaxEndPosX);
        Gizmos.DrawLine(EdUtils.AddY(b, -100), EdUtils.AddY(b, 100));

        if (!Application.isPlaying)
        {
            Gizmos.color = Color.green;
            if (sets != null)
            {
                for (int i = 0; i < sets.Length; i++)
                {
                    if (sets[i] != null && sets[i].transforms.Count > 0)
                    {
                        // In edit mode the list is sorted in place, so the wire mesh previews
                        // where the next repeat after the rightmost transform would sit.
                        sets[i].transforms.Sort((Transform lhs, Transform rhs) => lhs.position.x.CompareTo(rhs.position.x));
                        Gizmos.DrawWireMesh(sets[i].transforms[0].GetComponentInChildren<MeshFilter>().sharedMesh, EdUtils.Last (sets[i].transforms).position + EdUtils.AddX(Vector3.zero, sets[i].repeatSpacing));
                    }
                }
            }
        }
    }

    [System.Serializable]
    public class ParallaxSet
    {
        public float parallaxSpeed;
        public List<Transform> transforms;
        public float repeatSpacing;
        private Vector3[] initialPositions;

        public float CenterX
        {
            get;
            private set;
        }

        public float RangeX
        {
            get;
            private set;
        }

        /// <summary>
        /// The first call sorts transforms by x and records their local positions. Later calls, one
        /// per OnEnable, put the transforms back there, so the list must keep the order it had when
        /// recorded. CenterX and RangeX span the first to the last transform.
        /// </summary>
        public void Init()
        {
            if (initialPositions == null)
            {
                transforms.Sort((Transform a, Transform b) => a.position.x.CompareTo(b.position.x));
                CenterX = EdUtils.AveragePositions(transforms).x;
                RangeX = EdUtils.Last(transforms).position.x - transforms[0].position.x;

                initialPositions = new Vector3[transforms.Count];
                for (int i = 0; i < initialPositions.Length; i++)
                {
                    initialPositions[i] = transforms[i].localPosition;
                }
            }
            else
            {
                for (int i = 0; i < initialPositions.Length; i++)
                {
                    transforms[i].localPosition = initialPositions[i];
                }

                CenterX = EdUtils.AveragePositions(transforms).x;
                RangeX = EdUtils.Last(transforms).position.x - transforms[0].position.x;
            }
        }

        public void Update(float t)
        {
            for (int i = 0; i < transforms.Count; i++)
            {
                transforms[i].position += Vector3.left * t * parallaxSpeed * Time.deltaTime;

                // Example: transforms at x 0, 10 and 20 with spacing 10 give center 10, range 20
                // and a wrap line at -5. One crossing -5 jumps 30 to the right, keeping the
                // 10-unit gap behind the rightmost.
                if (transforms[i].position.x < CenterX - RangeX * 0.5f - repeatSpacing * 0.5f)
                {
                    transforms[i].position += new Vector3(RangeX + repeatSpacing, 0, 0);
                }
            }
        }
    }
}
