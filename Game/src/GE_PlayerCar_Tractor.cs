/*
 * Makes this car slow and wobbling for a set time while z is above 50, then lets it recover toward
 * full speed, and puffs smoke from the exhaust pipe. The handicap lasts 5 seconds on the retro
 * track and 60 on any other. init must run first so the body rest position is known for the
 * wobble.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PlayerCar_Tractor : GE_PlayerCar
{
    /// <summary>
    /// Body mesh local position captured in init; the wobble is applied as an offset from it.
    /// </summary>
    Vector3 _bodyRestPosition;

    /// <summary>
    /// _timer decides when the handicap ends; _pipeTimer spaces the smoke puffs. Both only advance
    /// while a game engine exists.
    /// </summary>
    float _timer, _pipeTimer;

    public override void init()
    {

        base.init();

        _bodyRestPosition = bodymesh.transform.localPosition;
    }

    public override void Update()
    {
        base.Update();

        if (GE_GameEngine.instance != null)
        {
            // Both branches below ease speedModifier 0.5% of the way to a target each frame. From
            // 1 toward 0.025, the first step gives 0.995125; after the handicap it eases back
            // toward 1.
            _timer += MGTime.deltaTime;

            // Traditional Level
            if (GE_GameEngine.instance.level == Data.Tracks.retro)
            {
                // before final line
                if (z > 50 && _timer < 5)
                {
                    // handicap
                    speedModifier += ((0.025f - speedModifier) * 0.005f);

                    // Bob height is a sine of the timer with an amplitude redrawn between 0.15 and
                    // 0.25 every frame, so the body jitters as it bobs.
                    bodymesh.transform.localPosition = _bodyRestPosition + new Vector3(0, Mathf.Sin(_timer * 0.5f) * (0.15f + Random.value * 0.1f), 0);
                } else {
                    // normal
                    speedModifier += ((1f - speedModifier) * 0.005f);
                }

            } else { // movement level

                // before final line
                if (z > 50 && _timer < 60)
                {
                    // handicap
                    speedModifier += ((0.025f - speedModifier) * 0.005f);

                    bodymesh.transform.localPosition = _bodyRestPosition + new Vector3(0, Mathf.Sin(_timer * 0.5f) * (0.15f + Random.value * 0.1f), 0);
                } else {
                    // normal
                    speedModifier += ((1f - speedModifier) * 0.005f);
                }
            }

            _pipeTimer += MGTime.deltaTime;
            // Emits at most one puff per frame, every 0.33 s; any time past 0.33 is dropped on
            // reset.
            if (_pipeTimer > 0.33f) {
                _pipeTimer = 0;

                GE_TrackSmokeParticle puff = GE_GameEngine.instance.getSmokeParticle();
                
                float scaleUpFactor = 0.0035f;

                // The engine may hand back null, in which case this interval emits nothing.
                if( puff != null ) {

                    Vector3 tsPosition;

                    List<Vector3> _smokePointList = new List<Vector3>();
                    _smokePointList.Add(w_model_rl.transform.position);
                    _smokePointList.Add(w_model_rr.transform.position);
                        tsPosition = MGTools.getRandomElementFromList( _smokePointList, false );

                    puff.transform.position = pipeExit.transform.position;

                    // Multiplying two random values skews s toward the small end of its 0.001 to
                    // 0.051 range.
                    puff.s = 0.001f + ((Random.value * Random.value) * 0.050f );
                    puff.scaleUp = scaleUpFactor;

                    // vel ends up as twice velocity: 0.5 times plus 1.5 times.
                    Vector3 vel = velocity * 0.5f;
                    vel += velocity  * 1.5f * 1f;

                    // Each horizontal component gets a MathLib.rsplit-scaled share of a quarter of
                    // itself added.
                    puff.vx = vel.x + (MathLib.rsplit * (vel.x * 0.25f));
                    puff.vz = vel.z + (MathLib.rsplit * (vel.z * 0.25f));

                    puff.vy = 0.5f;

                    // Sets the puff's mesh colour to opaque white.
                    MGMeshUtil.setMeshColor( puff, new Color( 1.0f, 1.0f, 1.0f, 1f ), false, false );

                    puff.clearMeshOnDestruct = true;
                }
            }

        }
    }

    public Transform pipeExit;
}
