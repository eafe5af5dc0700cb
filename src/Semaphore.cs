using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs several coroutines together and waits for all of them.
/// </summary>
public class Semaphore : MonoBehaviour
{
    /// <summary>
    /// A new object carrying a Semaphore.
    /// </summary>
    public static Semaphore Create()
    {
        return new GameObject("Semaphore").AddComponent<Semaphore>();
    }

    /// <summary>
    /// Starts the routines together; the result, yielded, ends when all have ended. Then the semaphore's object goes.
    /// </summary>
    public Coroutine WaitFor(IEnumerator[] routines)
    {
        List<Coroutine> running = new List<Coroutine>();
        foreach (IEnumerator routine in routines)
        {
            if (routine != null)
            {
                running.Add(StartCoroutine(routine));
            }
        }
        return StartCoroutine(WaitAll(running));
    }

    private IEnumerator WaitAll(List<Coroutine> running)
    {
        foreach (Coroutine c in running)
        {
            yield return c;
        }
        Destroy(gameObject);
    }
}
