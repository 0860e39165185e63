/*
 * Gives the body a starting velocity and, when BaseSpeed is nonzero, holds its horizontal speed at
 * BaseSpeed on every physics step.
 */
using UnityEngine;

public class DebugPlayerScript : MonoBehaviour
{
    
    public Vector3 InitialVelocity;

    public float BaseSpeed;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody2D>().velocity = InitialVelocity;       
    }

    void FixedUpdate(){
      if(BaseSpeed == 0){
        return;
      }
      GetComponent<Rigidbody2D>().velocity = new Vector3(BaseSpeed, GetComponent<Rigidbody2D>().velocity.y);
    }
}
