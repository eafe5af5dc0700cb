using UnityEngine;

public class InteractionPoint : MonoBehaviour
{
    public Direction direction;
    public Vector3 Position
    { 
        get 
        {
            return new Vector3(transform.position.x, transform.position.y, transform.localPosition.z); 
        }

        set
        {
            transform.position = value;
        }
    }
}
