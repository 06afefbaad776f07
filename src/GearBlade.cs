/*
 * Moves a blade between four scene points and can also spin it, but only while a rush is running.
 * A destination index is chosen at Start and again each time the blade's trigger touches a
 * Position1–4 collider, and Update then steps the blade toward that point. Spin and travel speeds
 * slide toward zero while the player's freeze is on, and back to their starting values once it
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class GearBlade : MonoBehaviour
{
    public float speed;
    public Transform[] position;
    public float moveTowardsSpeed;
    public bool rotate;

    int index;
    List<int> destinationIndices = new List<int>();
    bool moveBlade1, moveBlade2, moveBlade3, moveBlade4;
    bool atStart;
    /// <summary>
    /// Values captured at Start; when not frozen, Update eases any change in the public speeds back
    /// to these.
    /// </summary>
    float initSpeed, initMoveTowardsSpeed;
    /// <summary>
    /// Units per second for the easing: with a delta time of 0.02, each speed moves by at most 2
    /// per frame.
    /// </summary>
    float slideSpeed = 100;

    void Start()
    {
        initSpeed = speed;
        initMoveTowardsSpeed = moveTowardsSpeed;
        for (int i = 0; i < 4; i++)
        {
            destinationIndices.Add(i);
        }

        index = DestinationIndex();
        atStart = true;
    }

    void Update()
    {
        if (MonoSingleton<UIControllerUpgraded>.Instance.isRushing)
        {
            if (!MonoSingleton<PlayerControllerUpgraded>.Instance.freezeOn)
            {
                // Both speeds ease back until each is at its own original value.
                if (speed != initSpeed || moveTowardsSpeed != initMoveTowardsSpeed)
                {
                    speed = Mathf.MoveTowards(speed, initSpeed, slideSpeed * Time.deltaTime);
                    moveTowardsSpeed = Mathf.MoveTowards(moveTowardsSpeed, initMoveTowardsSpeed, slideSpeed * Time.deltaTime);

                }
            }
            else
            {
                speed = Mathf.MoveTowards(speed, 0, slideSpeed * Time.deltaTime);
                moveTowardsSpeed = Mathf.MoveTowards(moveTowardsSpeed, 0, slideSpeed * Time.deltaTime);
            }

            if (rotate)
            {
                // Spin is about the Z axis at speed degrees per second, so a negative speed turns
                // the other way.
                transform.Rotate(new Vector3(0, 0, 1f * Time.deltaTime * speed));
            }
            // Before any trigger hit only atStart is set, so the blade heads for the index chosen
            // in Start; each of the flags below moves toward the same position[index].
            if (atStart)
            {
                transform.position = Vector3.MoveTowards(transform.position, position[index].position, moveTowardsSpeed * Time.deltaTime);
            }
            if (moveBlade1)
            {
                transform.position = Vector3.MoveTowards(transform.position, position[index].position, moveTowardsSpeed * Time.deltaTime);
            }
            if (moveBlade2)
            {
                transform.position = Vector3.MoveTowards(transform.position, position[index].position, moveTowardsSpeed * Time.deltaTime);
            }
            if (moveBlade3)
            {
                transform.position = Vector3.MoveTowards(transform.position, position[index].position, moveTowardsSpeed * Time.deltaTime);
            }
            if (moveBlade4)
            {
                transform.position = Vector3.MoveTowards(transform.position, position[index].position, moveTowardsSpeed * Time.deltaTime);
            }

        }
    }
    /// <summary>
    /// Draws a value from the pool of indices 0–3 and removes it, so values don't repeat until the
    /// pool runs out; when the last value is taken, the pool is refilled with 0–3 before returning.
    /// </summary>
    private int DestinationIndex()
    {
        int pick = Random.Range(0, destinationIndices.Count - 1);
        int destination = destinationIndices[pick];
        destinationIndices.Remove(destination);
        if (destinationIndices.Count == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                destinationIndices.Add(i);
            }
        }
        return destination;
    }

    /// <summary>
    /// Each matching tag chooses a new destination, sets exactly one movement flag and clears
    /// atStart; a tag outside Position1–4 changes nothing.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Position1")
        {
            index = DestinationIndex();

            moveBlade1 = true;
            moveBlade2 = false;
            moveBlade3 = false;
            moveBlade4 = false;
            atStart = false;
        }
        if (other.tag == "Position2")
        {
            index = DestinationIndex();

            moveBlade1 = false;
            moveBlade2 = true;
            moveBlade3 = false;
            moveBlade4 = false;
            atStart = false;
        }
        if (other.tag == "Position3")
        {
            index = DestinationIndex();

            moveBlade1 = false;
            moveBlade2 = false;
            moveBlade3 = true;
            moveBlade4 = false;
            atStart = false;
        }
        if (other.tag == "Position4")
        {
            index = DestinationIndex();

            moveBlade1 = false;
            moveBlade2 = false;
            moveBlade3 = false;
            moveBlade4 = true;
            atStart = false;
        }
    }
}
