/*
 * Scrolls three shaft segments upward to fake elevator motion. The middle segment moves by speed
 * per second and the other two stay one offset below and above it. When the middle segment passes
 * the threshold, the top segment is recycled to the bottom. On switch toFloor that recycled piece
 * is replaced by a floor piece, and on switch toFloor+2 the floor piece sits in the middle; it is
 * snapped to the threshold, sound ends and OnEndTransition fires. Instance finds a scene object or
 * else spawns the "Scroller" resource.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class ElevatorScroller : MonoBehaviour
{
    [SerializeField] private Transform scrollPrefab;

    [SerializeField] private Vector3 offset;

    [SerializeField] private float speed;

    [SerializeField] private float trashHoldForSwitch;

    private Transform[] objects;

    [SerializeField] private Transform floorPref;

    [SerializeField] private AudioSource source;

    [SerializeField] private AudioClip endTransitionClip;

    public Action OnEndTransition;

    private static ElevatorScroller _instance;

    public static ElevatorScroller Instance 
    { 
        get
        {
            if (_instance == null)
            {
                // Searches only active objects; the resource prefab is the fallback.
                _instance = FindAnyObjectByType<ElevatorScroller>(FindObjectsInactive.Exclude);
            }

            if (_instance == null)
            {
                _instance = Instantiate(Resources.Load<ElevatorScroller>("Scroller"));
            }

            return _instance;
        }
    }

    private void CreateObjects()
    {
        objects = new Transform[3];

        objects[0] = Instantiate(scrollPrefab);
        objects[1] = Instantiate(scrollPrefab);
        objects[2] = Instantiate(scrollPrefab);

        objects[0].position -= offset;
        objects[2].position += offset;
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // Returns early so the duplicate does not build its own segments.
            Destroy(gameObject);
            return;
        }


        

        if (objects == null)
        {
            CreateObjects();
        }
    }

    public void StartScroll(int toFloor)
    {
        if (objects == null)
        {
            CreateObjects();
        }

        StartCoroutine(Scroll(toFloor));
    }

    private IEnumerator Scroll(int toFloor)
    {
        source.Play();

        WaitForEndOfFrame endFrame = new WaitForEndOfFrame();

        int counter = 0;

        while (true)
        {
            yield return endFrame;

            // At most one switch happens per frame.
            if (objects[1].position.y > trashHoldForSwitch)
            {
                var trasgetObject = objects[2];
                
                // Example with toFloor 2: switch 2 puts the floor piece at the bottom, switch 3
                // moves it to the middle, and switch 4 stops with it snapped at the threshold.
                if (++counter == toFloor + 2)
                {
                    objects[1].position = new Vector3(objects[1].position.x, trashHoldForSwitch, objects[1].position.z);

                    objects[0].position = objects[1].position - offset;
                    objects[2].position = objects[1].position + offset;

                    source.Stop();

                    AudioEffectUnilites.SpawnAudio(endTransitionClip);

                    OnEndTransition?.Invoke();
                    yield break;
                }
                else if (counter == toFloor)
                {
                    Destroy(trasgetObject.gameObject);
                    trasgetObject = Instantiate(floorPref);
                }

                // Rotation: the old top becomes the bottom and the others shift up one slot.
                objects[2] = objects[1];
                objects[1] = objects[0];
                objects[0] = trasgetObject;
            }

            // Only the middle segment moves; the others are realigned to it every frame.
            objects[1].position += new Vector3(0, speed, 0) * Time.deltaTime;
            objects[0].position = objects[1].position - offset;
            objects[2].position = objects[1].position + offset;
        }
    }

    public static void DoScroll(int toFloor)
    {
        Instance.StartScroll(toFloor);
    }
}
