/*
 * Models an on-screen analogue stick: touches or mapped input axes move a nib object within a
 * circle around the stick centre. The update method turns the nib's angle and normalised offset
 * into stickVector. Input must be applied each frame before update, since update clears
 * hasInputApplied and eases the nib back toward the centre on frames without input.
 */
using UnityEngine;

public class MGVirtualAnalogueStick{

	public MGBaseObject nib;
	public float stickX, stickY, nibConstrainRadius, influenceRadius;
	public float nibOffsetMagP, nibRadians;
	Vector2 stickVector;
	Vector2 activeTouch;
	float newDist, existingDist;
	int numMovedEventsPerFrame;
	public bool hasInputApplied;
	bool _hasConnectedInput;

	string _inputAxisHorizontal;
	string _inputAxisVertical;

	public void init(float inX, float inY, MGBaseObject inNib, float inNibConstrainRadius, float inInfluenceRadius){
		
		stickX = inX;
		stickY = inY;

		nibConstrainRadius = inNibConstrainRadius;
		influenceRadius = inInfluenceRadius;

		nib = inNib;
		nib.x = stickX;
		nib.y = stickY;
		hasInputApplied = false;

	}

	public void setInvisible(){
		nib.visible = false;
	}



	public void connectExternalInput(string inHorizontal, string inVertical){
		_hasConnectedInput = true;
		_inputAxisHorizontal = inHorizontal;
		_inputAxisVertical = inVertical;
	}

	public Vector2 getStickVector(){
		return stickVector;
	}

	public void touch(float x, float y){
		hasInputApplied = true;
		setNibLoc(x, y);
	}

	public void setNibLocAtRelativeX(float inX, float inY){
		setNibLoc(stickX + inX, stickY + inY);
	}

	public void setNibLocRelative(float inX, float inY){
		setNibLoc(stickX + inX, stickY + inY);
	}




	public void setNibLoc(float inX, float inY){
		
		activeTouch.x = inX;
		activeTouch.y = inY;
		
		float newDist = MathLib.getDistance(stickX, stickY, inX, inY);


		nibRadians = MathLib.getRadians(stickX, stickY, inX, inY);
		
		
		// Inside the circle the nib follows the point, and the magnitude is the fraction of the
		// radius, e.g. 20 away with radius 50 gives 0.4. Outside the circle the nib is pinned to
		// the rim along the same angle, with magnitude 1.
		if(newDist < nibConstrainRadius){
			nib.x = inX;
			nib.y = inY;
			
			nibOffsetMagP = newDist/nibConstrainRadius;
		}else{
			
			
			Vector2 newVec = MathLib.radiansToVector(nibRadians, nibConstrainRadius);
			nib.x = stickX + newVec.x;
			nib.y = stickY + newVec.y;
			nibOffsetMagP = 1.0f;
			
		}
		
		
	}
	
	public void update(){
		
		if(_hasConnectedInput){

			if(Input.GetAxis(_inputAxisHorizontal) != 0 || Input.GetAxis(_inputAxisVertical) != 0){
				// Axis values are scaled to three radii horizontally and two vertically, so a
				// horizontal axis of 0.5 with radius 40 aims 60 out and is clamped to the rim.
				setNibLocRelative(Input.GetAxis(_inputAxisHorizontal)*nibConstrainRadius*3, Input.GetAxis(_inputAxisVertical)*nibConstrainRadius*2);
				hasInputApplied = true;
			}

		}

		if(hasInputApplied == false){

			//when not influenced by any touch do some clean up...

			//pull the nib back towards the stick center
			nib.x += (stickX - nib.x)*0.25f;
			nib.y += (stickY - nib.y)*0.25f;

			nibOffsetMagP += (0 - nibOffsetMagP)*0.25f;
			
		}


		stickVector = MathLib.radiansToVector(nibRadians, nibOffsetMagP);

		//reset touch flag
		hasInputApplied = false;
	}
}
