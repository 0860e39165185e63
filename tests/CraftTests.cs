/*
 * Tests the craft's forms, jumps, burrowing and tilt, the camera and the debug body, each on a
 * newly built level. xUnit makes a new class instance per test, and the constructor rebuilds the
 * shared Scene. Expected values are worked from the stub physics: a 0.02 step and gravity of 9.81
 * times gravityScale. A form is told by the renderer's material name, whether the terrain collider
 * is a trigger, and the gravity scale.
 */
using UnityEngine;
using Xunit;

public class CraftTests
{
  readonly Level level;

  readonly Rigidbody2D craft;

  // The level is built, then its ground is laid flat at height 3, where the ground probes find it.
  public CraftTests()
  {
    level = Level.Build();
    Scene.Frame();
    // Set after the first frame, in which Start runs, to a flat slab between heights 3 and -5 over
    // x from 0 to 60.
    level.Terrain.GetComponent<PolygonCollider2D>().SetPath(0, new[] { new Vector2(0, 3), new Vector2(60, 3), new Vector2(60, -5), new Vector2(0, -5) });
    craft = level.Craft.GetComponent<Rigidbody2D>();
  }

  /// <summary>
  /// The keys stay held throughout, so GetKeyDown sees them only in the first frame.
  /// </summary>
  void Run(int frames, params KeyCode[] keys)
  {
    for (int i = 0; i < frames; i++){
      Scene.Frame(keys);
    }
  }

  // A key pressed for one frame; its force is applied in the next.
  float Tap(params KeyCode[] keys)
  {
    Run(1, keys);
    Run(1);
    return craft.velocity.y;
  }

  void AssertForm(string material, bool dirtIsTrigger, float gravityScale)
  {
    Assert.Equal(material, level.Craft.GetComponent<Renderer>().material.name);
    Assert.Equal(dirtIsTrigger, level.Terrain.GetComponent<Collider2D>().isTrigger);
    Assert.Equal(gravityScale, craft.gravityScale);
  }

  [Fact]
  public void CraftDrivesRightAndRestsOnTheTerrain()
  {
    Run(100);
    // The constructor's frame plus these 100 each move x by 3 × 0.02, giving 2 + 101 × 0.06 =
    // 8.06.
    Assert.Equal(2 + 101 * 3 * 0.02f, craft.transform.position.x, 3);
    Assert.Equal(3.5f, craft.transform.position.y, 2);
    Assert.Equal(0, craft.velocity.y);
  }

  [Fact]
  public void KeysChangeTheForm()
  {
    Run(100);
    Run(2, KeyCode.C, KeyCode.DownArrow);
    AssertForm("Earth", true, 0);
    Run(1, KeyCode.X);
    AssertForm("Surface", false, 1);
    Run(1, KeyCode.Z);
    AssertForm("Air", false, 1);
  }

  [Fact]
  public void UpJumpsAgainOnlyOnceTheProbesFindDirt()
  {
    Run(100);
    Assert.True(Tap(KeyCode.UpArrow) > 3);
    // The probe in the frame after a jump still sees the ground it left, so one more jump is allowed.
    Run(10);
    Tap(KeyCode.UpArrow);
    Run(10);
    var before = craft.velocity.y;
    // Velocity falls only by two frames of gravity, 2 × 9.81 × 0.02 ≈ 0.39, so this jump was
    // refused.
    Assert.Equal(before - 2 * 9.81f * 0.02f, Tap(KeyCode.UpArrow), 3);
    // The probes reach 0.01 down, so a craft just above the dirt may jump again.
    craft.transform.position = new Vector3(craft.transform.position.x, 3.505f, 0);
    craft.velocity = new Vector2(3, 0);
    Run(1);
    Assert.True(Tap(KeyCode.UpArrow) > 3);
    Run(200);
    Assert.True(Tap(KeyCode.UpArrow) > 3);
  }

  [Fact]
  public void UpNeverJumpsInAirOrEarthForm()
  {
    Run(1, KeyCode.C);
    Assert.True(Tap(KeyCode.C, KeyCode.UpArrow) < 0);
    Run(100, KeyCode.Z);
    Assert.True(Tap(KeyCode.UpArrow) < 1);
  }

  [Fact]
  public void AirFormThrustsUpAndDown()
  {
    Run(1, KeyCode.Z);
    var before = craft.velocity.y;
    Run(1, KeyCode.UpArrow);
    // Up adds 40 against gravity: (40 - 9.81) × 0.02 ≈ 0.60 in one frame.
    Assert.Equal(before + (40 - 9.81f) * 0.02f, craft.velocity.y, 3);
    before = craft.velocity.y;
    Run(1, KeyCode.DownArrow);
    Assert.Equal(before + (-25 - 9.81f) * 0.02f, craft.velocity.y, 3);
  }

  [Fact]
  public void AirThrustStopsAtTheCaps()
  {
    Run(1, KeyCode.Z);
    Run(40, KeyCode.UpArrow);
    Assert.InRange(craft.velocity.y, 5.8f, 6.61f);
    Run(20, KeyCode.DownArrow);
    var before = craft.velocity.y;
    Assert.True(before < -3);
    Run(1, KeyCode.DownArrow);
    // Past the downward cap only gravity acts: 9.81 × 0.02 ≈ 0.196 per frame.
    Assert.Equal(before - 9.81f * 0.02f, craft.velocity.y, 3);
  }

  [Fact]
  public void EarthFormBurrowsDownToBedrockAndBackOut()
  {
    Run(100);
    Run(1, KeyCode.C, KeyCode.DownArrow);
    var before = craft.transform.position.y;
    Run(5, KeyCode.C, KeyCode.DownArrow);
    // Burrowing lowers the craft 0.14 per frame with zero velocity, 0.7 over five frames.
    Assert.Equal(before - 5 * 0.14f, craft.transform.position.y, 3);
    Assert.Equal(0, craft.velocity.y);
    Run(100, KeyCode.C, KeyCode.DownArrow);
    // The bedrock slab's top at -5 plus the craft's half-height of 0.5.
    Assert.Equal(-4.5f, craft.transform.position.y, 2);
    Run(57, KeyCode.UpArrow);
    AssertForm("Earth", true, 0);
    Run(1, KeyCode.UpArrow);
    AssertForm("Surface", false, 1);
  }

  [Fact]
  public void EarthFormHoldsOnlyInsideDirt()
  {
    // Taken at rest, Earth form stops the sinking, so the craft leaves the dirt and surfaces.
    Run(100);
    Run(1, KeyCode.C);
    AssertForm("Earth", true, 0);
    Run(1);
    AssertForm("Surface", false, 1);
    // Taken in the air, it falls on until it enters the dirt.
    Tap(KeyCode.UpArrow);
    Run(10);
    Run(1, KeyCode.C);
    AssertForm("Earth", true, 1);
    Run(60);
    AssertForm("Earth", true, 0);
    Assert.True(craft.transform.position.y < 3.5f);
  }

  [Fact]
  public void LeftAndRightTiltTheCraft()
  {
    Run(50, KeyCode.LeftArrow);
    // Left turns the craft 1.6 degrees per frame (80 over 50), and right turns it back at the same
    // rate.
    Assert.Equal(80, craft.transform.eulerAngles.z, 3);
    Run(25, KeyCode.RightArrow);
    Assert.Equal(40, craft.transform.eulerAngles.z, 3);
  }

  [Fact]
  public void CameraFollowsTheCraft()
  {
    Run(30);
    var position = craft.transform.position;
    Assert.Equal(new Vector3(position.x, position.y + 2, -10), level.Camera.transform.position);
  }

  [Fact]
  public void DebugBodyStartsWithInitialVelocityAndHoldsBaseSpeed()
  {
    var body = level.DebugBody.GetComponent<Rigidbody2D>();
    // Read before any frame of this test: the constructor's frame set InitialVelocity's 3, then
    // one step of gravity took off 9.81 × 0.02.
    Assert.Equal(3 - 9.81f * 0.02f, body.velocity.y, 3);
    Run(10);
    Assert.Equal(2, body.velocity.x);
  }

  [Fact]
  public void DebugBodyWithBaseSpeedZeroKeepsItsPhysicsVelocity()
  {
    // Building again clears the scene the constructor made, so only this level's objects run in
    // these frames.
    var other = Level.Build();
    other.DebugBody.GetComponent<DebugPlayerScript>().BaseSpeed = 0;
    Run(10);
    Assert.Equal(1, other.DebugBody.GetComponent<Rigidbody2D>().velocity.x);
  }
}
