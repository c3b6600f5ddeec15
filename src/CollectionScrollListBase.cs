/*
 * Base scroll list whose StartGame coroutine only waits one frame; subclasses override it for
 * setup.
 */
using System.Collections;
using UnityEngine;

public class CollectionScrollListBase : MonoBehaviour
{
    public virtual IEnumerator StartGame()
    {
        yield return null;
    }
}
