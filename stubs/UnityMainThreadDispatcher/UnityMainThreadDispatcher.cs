// Stand-in for the UnityMainThreadDispatcher script (not in the first commit): a MonoBehaviour in
// the main menu. Enqueue may be called from any thread; the coroutine starts in its next Update.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher _instance;
    private readonly Queue<IEnumerator> _executionQueue = new Queue<IEnumerator>();

    public static UnityMainThreadDispatcher Instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    public void Enqueue(IEnumerator action)
    {
        lock (_executionQueue)
        {
            _executionQueue.Enqueue(action);
        }
    }

    private void Update()
    {
        List<IEnumerator> actions;
        lock (_executionQueue)
        {
            actions = new List<IEnumerator>(_executionQueue);
            _executionQueue.Clear();
        }
        foreach (IEnumerator action in actions)
        {
            StartCoroutine(action);
        }
    }
}
