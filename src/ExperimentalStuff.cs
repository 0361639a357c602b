/*
 * Drives a camera zoom and a facing direction from a character's Rigidbody2D each frame, and hides
 * the MeshRenderers of a listed set of objects. Start can hide them at once. Otherwise Update
 * hides them on the first frame expEnabled is true, in the same one-time setup that finds "Luca_1"
 * and "GameCamera" by name. After that setup, the speed zoom, the Left Shift zoom-out and the
 * direction check run every frame in that order. A held Shift therefore pulls toward
 * superSpeedZoomOut after the speed zoom has already moved the camera.
 */
using UnityEngine;

public class ExperimentalStuff : MonoBehaviour
{
    public bool expEnabled;
    bool expIInitialized;

    public bool overrideZoom;

    public GameObject luca;
    public Camera characterCamera;

    public float lucaSpeed;

    Rigidbody2D rb;

    float camSize;

    /// <summary>
    /// Fraction of the remaining gap to the target size that Mathf.Lerp closes each frame; 0.01
    /// moves the size 1% closer per frame.
    /// </summary>
    public float interp = 0.01f;

    public float defaultCamSize = 7f;

    public bool superSpeedCameraExperiment;

    public float superSpeedZoomOut = 12f;

    public bool dirRight;

    /// <summary>
    /// Position from the last frame the body was moving, compared against to pick dirRight.
    /// </summary>
    Vector3 prevPos;

    public bool GUIColorWhite;

    public GameObject[] meshRendererDisable;
    public bool meshRendererDisableOnStart;

    // Start is called before the first frame update
    void Start()
    {
        if(meshRendererDisableOnStart == true)
        {
            if(meshRendererDisable.Length >= 1)
            {
                for (int i = 0; i < meshRendererDisable.Length; i++)
                {
                    // The bool cast uses Unity's object test, so an object with no MeshRenderer
                    // counts as false and is skipped.
                    if ((meshRendererDisable[i] != null) && ((bool)meshRendererDisable[i].GetComponent<MeshRenderer>() == true))
                    {
                        meshRendererDisable[i].GetComponent<MeshRenderer>().enabled = false;
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(expEnabled == true)
        {
            if(expIInitialized == false)
            {
                luca = GameObject.Find("Luca_1").gameObject;

                rb = luca.GetComponent<Rigidbody2D>();

                characterCamera = GameObject.Find("GameCamera").GetComponent<Camera>();

                prevPos = luca.transform.position;

                if(meshRendererDisable.Length >= 1)
                {
                    for (int i = 0; i < meshRendererDisable.Length; i++)
                    {
                        // Skips the same entries as Start: null slots and objects without a
                        // MeshRenderer.
                        if ((meshRendererDisable[i] != null) && ((bool)meshRendererDisable[i].GetComponent<MeshRenderer>() == true))
                        {
                            meshRendererDisable[i].GetComponent<MeshRenderer>().enabled = false;
                        }
                    }
                }

                expIInitialized = true;
            }

            if(overrideZoom == true)
            {
                // Example: defaultCamSize 7, lucaSpeed 10 and velocity.x -13 give camSize 7 + (13
                // - 10) = 10; below a speed of 10 the camera eases back to 7.
                if(Mathf.Abs(rb.velocity.x) >= lucaSpeed)
                {
                    camSize = defaultCamSize + (Mathf.Abs(rb.velocity.x) - lucaSpeed);

                    characterCamera.orthographicSize = Mathf.Lerp(characterCamera.orthographicSize, camSize, interp);
                }
                else
                {
                    characterCamera.orthographicSize = Mathf.Lerp(characterCamera.orthographicSize, defaultCamSize, interp);
                }
            }

            if(superSpeedCameraExperiment == true)
            {
                if (Input.GetKey(KeyCode.LeftShift) == true)
                {
                    characterCamera.orthographicSize = Mathf.Lerp(characterCamera.orthographicSize, superSpeedZoomOut, interp * 2);
                }
            }

            // Direction updates only at a speed of 0.1 or more, so it keeps its last value while
            // standing still; an unchanged x counts as right.
            if(rb.velocity.magnitude >= 0.1f)
            {
                if(luca.transform.position.x >= prevPos.x)
                {
                    dirRight = true;
                }
                else
                {
                    dirRight = false;
                }

                prevPos = luca.transform.position;
            }
        }   
    }
}
