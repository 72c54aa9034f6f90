/*
 * A smoke puff that grows, drifts and slows during gameplay. It destructs after half a second of
 * life, or after a quarter second out of view.
 */
using UnityEngine;

public class GE_TrackSmokeParticle : MGBaseObject {

	public float scaleUp = 0.035f;
	/// <summary>
	/// _lifespan drops by 2 per second, so a value of 1 lasts 0.5 s.
	/// </summary>
	private float _invisTimer, _lifespan = 1f;

	public override void init(){

		base.init();

		autoDestruct = true;

		transform.rotation = Quaternion.Euler(new Vector3(MathLib.rsplit * 360.0f, MathLib.rsplit * 360.0f, MathLib.rsplit * 360.0f));
	}

    public override void refresh() {
        
        base.refresh();

        // A recycled particle starts again with a full lifespan and no time off screen.
        _lifespan = 1f;
        _invisTimer = 0f;
    }

    public override void Update() {
		
		base.Update();

		if(GE_GameEngine.instance.engineMode == ENGINE_MODE.gameplay) {
			if(!GetComponent<Renderer>().isVisible) {

				// Time off screen adds up and is not cleared when the puff becomes visible again.
				_invisTimer += MGTime.deltaTime;
				
				if(_invisTimer > 0.25f) {
					destruct();
				}
			}

			s += (scaleUp * MGTime.deltaP);

			// Above 3, s is first pulled 20% toward 3, then above 2 it is pulled 20% toward 2: 3.5
			// becomes 3.4, then 3.12.
			if(s > 3f) {
				s += (3f - s) * 0.2f;
			}
			if(s > 2.0f) {
				s += (2.0f - s) * 0.20f;
			}

			x += vx * MGTime.delta50;
			z += vz * MGTime.delta50;

			// vx and vz decay toward zero by 1% of deltaP each update.
			vx += (0f - vx) * (0.01f * MGTime.deltaP);
			vz += (0f - vz) * (0.01f * MGTime.deltaP);

			_lifespan -= (MGTime.deltaTime * 2f);

			if(_lifespan < 0.0f) {
				this.destruct();
			}
		}
	}
}
