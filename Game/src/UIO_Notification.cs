using UnityEngine;

public class UIO_Notification : MonoBehaviour
{
    /// <summary>
    /// Empty placeholder component with no behaviour.
    /// </summary>
    public UIO_Notification()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
