/*
 * Adds tank behaviour on top of the player car. During gameplay or death, it scrolls the tread
 * textures by speed. It also plays the cannon particles each time the player distance crosses a
 * new thousand. Outside the UI and replay, the turret eases toward the direction of motion. In
 * replay, SetWheelRotation drives the tread scroll from the wheel rotation instead.
 */
using UnityEngine;

public class GE_PlayerCar_Tank : GE_PlayerCar
{
    [Header("Tank Stuff")]
    public MeshRenderer[] treadRenderers;
    public ParticleSystem[] particleSystems;

    public GameObject _turretObject;

    /// <summary>
    /// Accumulated tread texture offset; it grows every gameplay frame and is never reset in this
    /// class.
    /// </summary>
    float _treadOffset;
    /// <summary>
    /// Last thousand mark fired for; it starts at 0, so the first shot comes at a distance of 1000.
    /// </summary>
    int _cannonMark;

    public bool _turretIndependent = true;
    public float _turrentRotationSpeed = 1.0f;

    public float uvOffsetSpeed = 0.12f;
    public float uvOffsetSpeedReplay = 0.02f;

    public override void Update()
    {
        base.Update();

        if(GE_GameEngine.instance != null) {
            if( (GE_GameEngine.instance._currentMode == ENGINE_MODE.gameplay) ||
                (GE_GameEngine.instance._currentMode == ENGINE_MODE.dead) )
            {
                // FireCannon once for each thousand mark passed, even when a frame steps over it
                int cannonMark = (int)GE_GameEngine.instance.getPlayerDist() / 1000;
                // For example, 2350 gives mark 2; once it is stored, the cannon stays quiet until
                // the distance reaches 3000.
                if( cannonMark > _cannonMark &&
                     (GE_GameEngine.instance.getPlayerDist() > 900) )
                {
                    _cannonMark = cannonMark;
                    FireCannon();
                }

                // Adds velocity magnitude times uvOffsetSpeed each frame; a magnitude of 10 adds
                // 1.2 at the default 0.12.
                this._treadOffset += velocity.magnitude * uvOffsetSpeed;

                SetTread(this._treadOffset);
            }
        }

        if (!isInUI && _turretIndependent && velocity.magnitude > 0.0f)
        {
            if (!replayMode)
            {
                // Turns the motion vector 90 degrees about the car's up axis before facing it, and
                // lerps by turret speed times frame time each frame.
                _turretObject.transform.rotation = Quaternion.Lerp(
                    _turretObject.transform.rotation,
                    Quaternion.LookRotation(Quaternion.AngleAxis(-90, this.transform.up) * _motionVec.normalized),
                        _turrentRotationSpeed * MGTime.deltaTime);
            }
        }

        if(Input.GetMouseButtonDown(1))
        {
            FireCannon();
        }
    }

    public void SetTread(float offsetValue)
    {
        for (int i = 0; i < treadRenderers.Length; i++)
        {
            // Reading material gives each renderer its own material instance, so the offset does
            // not change the shared asset.
            treadRenderers[i].material.SetTextureOffset("_MainTex", new Vector2(0f, offsetValue));
        }
    }

    public void FireCannon()
    {
        // Skips the effect entirely on the low performance level.
        if (GE_GameSettings.performanceLevel != GE_GameSettings.PERFORMANCE_LOW)
        {
            foreach (ParticleSystem p in particleSystems)
            {
                p.Play();
            }
        }
    }

    public override void SetWheelRotation(Quaternion fWheelRotation)
    {
        base.SetWheelRotation(fWheelRotation);

        // Replay path: the tread offset follows the wheel's X Euler angle, which wraps at 360,
        // scaled by uvOffsetSpeedReplay.
        SetTread( fWheelRotation.eulerAngles.x * uvOffsetSpeedReplay);
    }
}
