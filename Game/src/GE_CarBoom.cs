using UnityEngine;
//============================================================
// GAMEENGINE : GE_CarBoom
//
//============================================================
public class GE_CarBoom : MGBaseObject
{
    /// <summary>
    /// Holds the particle systems for a crash explosion.
    /// </summary>
    public ParticleSystem fireBoom; //end of var
    public ParticleSystem sparkBboom; //end of var
} //end of main
