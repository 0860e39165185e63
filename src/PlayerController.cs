/*
 * Drives a constantly moving ship that switches among three forms by key. Update forces the
 * horizontal speed and handles form keys and jumps. FixedUpdate reads the steering keys and casts
 * three short rays under the ship to allow jumping again. changeForm swaps the material and, for
 * Earth, turns the EarthDirt colliders into triggers so the ship can pass into the dirt. Collision
 * and trigger callbacks keep groundIntersections, a count of dirt contacts, which removes gravity
 * inside dirt and returns the ship to Surface when it reaches zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerController : MonoBehaviour
{   

    /// <summary>
    /// Air steers vertically with forces, Surface can jump, and Earth moves through dirt by direct
    /// position steps.
    /// </summary>
    public enum Form
    {
        Air,
        Surface,
        Earth
    }

    KeyCode up = KeyCode.UpArrow;

    KeyCode down = KeyCode.DownArrow;

    KeyCode left = KeyCode.LeftArrow;

    KeyCode right = KeyCode.RightArrow;

    KeyCode aux = KeyCode.Space;

    KeyCode airKey = KeyCode.Z;

    KeyCode surfaceKey = KeyCode.X;

    KeyCode earthKey = KeyCode.C;

    public float xVelocity;

    /* A vertical velocity magnitude for which the player ship will no longer accelerate 
       in the desired, non-mirrored vertical direction */
    private float _maxVelocityVertical = 6.0f;

    public Material AirColor;

    public Material SurfaceColor;

    public Material EarthColor;

    private Form _currentForm;

    private Rigidbody2D _rigidBody;

    private Renderer _renderer;

    /// <summary>
    /// A snapshot of EarthDirt-tagged objects taken in Start; objects tagged later are not toggled
    /// by changeForm.
    /// </summary>
    private List<GameObject> _earthDirtCollection;

    /// <summary>
    /// The enter callbacks raise this count of current EarthDirt contacts and the exit callbacks
    /// lower it.
    /// </summary>
    private int groundIntersections;

    private List<RaycastHit2D> _groundCheckCollection;

    private float _initialGravityScale;

    private Quaternion _initialRotation;

    private bool _canJump;

    private bool _isGrounded;

    // Start is called before the first frame update
    void Start()
    {
      _currentForm = Form.Surface;

      _rigidBody = GetComponent<Rigidbody2D>();

      _initialGravityScale = _rigidBody.gravityScale;

      // Puts the centre of mass 0.45 units below the origin, so the body turns about a point near
      // its underside.
      _rigidBody.centerOfMass = new Vector2(0.0f, -0.45f);

      _rigidBody.velocity = new Vector2(xVelocity, 0.0f);

      _renderer = GetComponent<Renderer>();

      _earthDirtCollection = GameObject.FindGameObjectsWithTag("EarthDirt").ToList();

      _canJump = true;

      _isGrounded = false;
    }
    // Update is called once per frame
    void Update()
    {
        // Horizontal speed is overwritten every frame with xVelocity, so only the vertical
        // component is left to physics and input.
        _rigidBody.velocity = new Vector2(xVelocity, _rigidBody.velocity.y);

        // Keys are checked in Air, Surface, Earth order, so when several are held the last call
        // wins; Z and C together end in Earth.
        if (Input.GetKey(airKey)){
          changeForm(Form.Air);
        }

        if (Input.GetKey(surfaceKey)){
          changeForm(Form.Surface);
        }

        if (Input.GetKey (earthKey)){
          changeForm(Form.Earth);
        }

        if (Input.GetKeyDown(up)){
          jump();
        }
    }

    // Movement calculations are performed here
    void FixedUpdate(){

      // Check for input.
      if (Input.GetKeyDown(aux)){
        handleAuxInput();
      }

      if (Input.GetKey(down)){
        handleDownInput();
      }

      if (Input.GetKey(up)){
        handleUpInput();
      }

      if (Input.GetKey(left)){
        handleLeftInput();
      }

      if (Input.GetKey(right)){
        handleRightInput();
      }

      // Three rays start 0.501 units below the centre, at offsets of -0.45, 0 and +0.45, and reach
      // 0.01 units down, so only dirt just under the base counts.
      _groundCheckCollection = new List<RaycastHit2D>();
      
      
      _groundCheckCollection.Add(
        Physics2D.Raycast(new Vector2(transform.position.x - 0.45f, transform.position.y - 0.501f), -Vector2.up, 0.01f)
      );

      _groundCheckCollection.Add(
        Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - 0.501f), -Vector2.up, 0.01f)
      );

      _groundCheckCollection.Add(
        Physics2D.Raycast(new Vector2(transform.position.x + 0.45f, transform.position.y - 0.501f), -Vector2.up, 0.01f)                  
      );

      // Check if we can jump again
      _groundCheckCollection.ForEach(x => checkIfGrounded(x));
    }

    /// <summary>
    /// Only sets the flags; nothing here clears them, so a miss on all three rays keeps the
    /// previous state.
    /// </summary>
    private void checkIfGrounded(RaycastHit2D hit){
      if (hit.collider != null && hit.collider.gameObject.tag == "EarthDirt"){
        _canJump = true;
        _isGrounded = true;
      }
    }

    // Check if we should jump
    public void jump(){
      
      if (_currentForm == Form.Surface && _canJump){
        // this force can be altered to see how jump height is affected
        _rigidBody.AddForce(Vector2.up * 200);
        // Stays cleared until a ground ray hits EarthDirt again, which blocks repeated jumps in
        // mid-air.
        _canJump = false;
      }
    }

    public void handleAuxInput(){
    }

    public void handleUpInput(){
      // Thrust applies only while upward speed is below 6; Earth form instead moves 0.14 units per
      // fixed step without physics.
      if (_currentForm == Form.Air && _rigidBody.velocity.y < _maxVelocityVertical){
        // this can be altered to see how speed up velocity is affected
        _rigidBody.AddForce(Vector2.up * 40);
      } else if (_currentForm == Form.Earth) {
        transform.position = new Vector2(transform.position.x, transform.position.y + 0.14f);
      }
    }

    public void handleDownInput(){
      // Downward thrust is weaker and capped at half the limit, so it stops once falling faster
      // than 3.
      if (_currentForm == Form.Air && _rigidBody.velocity.y > -1 * _maxVelocityVertical/2){
        _rigidBody.AddForce(Vector2.up * -25);
      } else if (_currentForm == Form.Earth) {
        transform.position = new Vector2(transform.position.x, transform.position.y - 0.14f);
      }
    }

    /// <summary>
    /// Turns at 80 degrees per second scaled by the frame delta; handleRightInput uses the opposite
    /// sign.
    /// </summary>
    public void handleLeftInput(){
      // Rotate the ship left
      gameObject.transform.Rotate(Vector3.forward * 80 * Time.deltaTime);
    }

    public void handleRightInput(){
      // Rotate the ship right
      gameObject.transform.Rotate(Vector3.forward * -80 * Time.deltaTime);
    }

    public void changeForm(Form newForm){

      // Check if it is the same form
      if (_currentForm != newForm){
        _currentForm = newForm;
      }
      
      // Earth Form 
      //    _earthDirtCollection contains a vector of the
      //        objects that are 'toggled off' when the player
      //        is in Earth Form 
      if(newForm == Form.Earth){

        // Making every dirt collider a trigger lets the ship sink in, and the trigger callbacks
        // then count the overlap.
        _renderer.material = EarthColor;

        _earthDirtCollection.ForEach(x => {
          x.GetComponent<Collider2D>().isTrigger = true;
        });
        
        // Gravity is removed here only when the ship already touches dirt; otherwise
        // OnTriggerEnter2D does it on entry.
        if(groundIntersections > 0){
          _rigidBody.gravityScale = 0.0f ;
          _rigidBody.velocity = new Vector2(_rigidBody.velocity.x, 0.0f);
        }

      } else {
        // Any other form makes the dirt solid again and restores the gravity scale saved in Start.
        _earthDirtCollection.ForEach(x => {
          x.GetComponent<Collider2D>().isTrigger = false;
        });
        
        _rigidBody.gravityScale = _initialGravityScale;  
      }


      // Air form
      if (newForm == Form.Air){
        
        _renderer.material = AirColor; 

      // Surface form
      } else if (newForm == Form.Surface) {
        
        _renderer.material = SurfaceColor;

      }

    }

    // Detect Earth Target Collisions

    public void OnTriggerExit2D(Collider2D coll){
      if (coll.gameObject.tag == "EarthDirt"){
        groundIntersections--;
        // Leaving the last dirt overlap forces Surface form, which makes the colliders solid and
        // restores gravity.
        if (groundIntersections == 0){
          changeForm(Form.Surface);
        }
      }
    }

    public void OnCollisionExit2D(Collision2D coll){
      if (coll.gameObject.tag == "EarthDirt"){
        groundIntersections--;
        if (groundIntersections == 0 && _currentForm == Form.Earth){
          changeForm(Form.Surface);
        }
      }
    }

    public void OnCollisionEnter2D(Collision2D coll){
      if (coll.gameObject.tag == "EarthDirt"){
        groundIntersections++;
        // Touching dirt while in Earth form holds the ship at its height by removing gravity and
        // vertical speed.
        if (_currentForm == Form.Earth){
          _rigidBody.gravityScale = 0.0f ;
          _rigidBody.velocity = new Vector2(_rigidBody.velocity.x, 0);
        }
      }
    }

    public void OnTriggerEnter2D(Collider2D coll){
      if (coll.gameObject.tag == "EarthDirt"){
        groundIntersections++;
        _rigidBody.gravityScale = 0.0f;
        _rigidBody.velocity = new Vector2(_rigidBody.velocity.x, 0);
      }
    }
}
