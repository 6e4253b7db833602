/*
 * Scrolls this renderer's texture horizontally by a fixed step each frame while moving is on, so
 * the scroll speed depends on frame rate; setting scroll starts it at Start.
 */
using UnityEngine;

public class ConveerScroll : MonoBehaviour
{
    public bool scroll;

    float speed;
    float pos;
    bool ismoving;



    void Start()
    {
        if (scroll)
        {
            StartMove(0.003f, 0);
        }
    }
    void Update()
    {
        if (ismoving)
        {
            pos += speed;
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(pos, 0);
        }

    }

    /// <summary>
    /// Sets the per-frame step; pos keeps its value, so restarting resumes from the current offset.
    /// </summary>
    public void StartMove(float speedmove, float acceleration)
    {
        speed = speedmove;
        ismoving = true;
    }
    public void StopMove()
    {
        ismoving = false;
    }
}
