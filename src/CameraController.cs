using UnityEngine;

public class CameraController : MonoBehaviour
{
   public GameObject player;

   private Vector3 _offset;

   public Vector3 staticOffset;

  // Start is called before the first frame update
  void Start()
  {
    // Always zero here, so the camera position depends only on the player and staticOffset.
    _offset = new Vector3(0f, 0f, 0f);    
  }

  // Update is called once per frame
  void Update()
  {
      // Z is fixed at -10 so the camera stays in front of the 2D scene whatever the player's
      // depth.
      transform.position = new Vector3(player.transform.position.x, player.transform.position.y, -10f) + _offset + staticOffset;
  }
}
