using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component has no effect on play.
/// </summary>
public class GameController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
