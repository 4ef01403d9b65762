using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves every object along axis as one chain led by the queue's front. When the front passes the
/// limit, it goes to the back of the queue, which gives an endless loop.
/// </summary>
public class Scroller : MonoBehaviour
{
    [SerializeField] private GameObject[] scrollersData;
    [SerializeField] private Vector3 axis;
    [SerializeField] private float speed;
    [SerializeField] private float distanceBetweenObjects;
    [SerializeField] private  float distanceToSwapSqrt;
    private Queue<GameObject> objects = new();

    private void Start()
    {
        foreach (var obj in scrollersData)
        {
            objects.Enqueue(obj);
        }

        StartCoroutine(DoTransition());
    }

    private IEnumerator DoTransition()
    {
        var wait = new WaitForEndOfFrame();
        while (true)
        {
            yield return wait; 
            var obj = objects.Peek();
            obj.transform.position += axis * speed * Time.deltaTime;
            var index = 0;
            foreach (var objee in objects)
            {
                // Queue order is layout order: each object trails index * spacing behind the front.
                // For example, with spacing 10, the third object is placed 20 units behind the front
                // along axis.
                objee.transform.position = obj.transform.position - distanceBetweenObjects * index * axis;
                index += 1;
            }

            // Tests the front's world position projected on axis against the field value. The
            // field is compared as it stands, with nothing squared.
            if (Vector3.Dot(obj.transform.position, axis) > distanceToSwapSqrt)
            {
                // The next frame peeks the new front, and every object is laid out again from it.
                objects.Enqueue(objects.Dequeue());
            }
        }
    }
}
