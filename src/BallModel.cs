/*
 * Per-ball data for one thrower, human or computer-driven. It holds the scene objects involved
 * (spawn area, basket, camera, character, effects, trail materials, net cloth) and the throw,
 * scoring and difficulty tuning. charAnimSpeed is the only member with logic, and it keeps the
 * character's animation speed in step.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BallModel
{
    public bool isIABall;
    public GameObject basketBallView;
    public GameObject spawnArea;
    public GameObject basket;
    public GameObject basketLookAt;
    public Camera camera;
    public GameObject character;
    public GameObject charBall;
    public GameObject charCameraBase;
    public GameObject charCameraAnimation;
    public ObjectDictionary FXs;
    public Material[] trailMaterials;
    public Cloth web;
    /// <summary>
    /// Hidden from the Inspector, so this value and the extra-ball list are expected to be set
    /// while the game runs.
    /// </summary>
    [HideInInspector]
    public bool isMakingPoint;
    [HideInInspector]
    public List<ProjectileBasketBall> extraBasketBalls;

    public float minimumAnimSpeed = 0.45f;
    public int minimumToCombo = 4;


    public float restartSeconds = 1;
    public float gravity = -60;
    public float forceY = 8;
    public float forceXMultiplier = 0.1f;
    public float cameraDistance = 10;
    public float staminaCost = 2;
    public int pointsMultiplier = 1;

    public int maxMultiplier =3;
    public int pointValue = 1;

    public float dificultPerDistanceMultiplier = 0.005f;

    float _charAnimSpeed = 1;
    public float charAnimSpeed
    {
        get{return _charAnimSpeed;}
        // The value is always stored, but it is pushed to the character's Animator only for the
        // player's ball; this assumes character has an Animator component.
        set{_charAnimSpeed = value; if(!isIABall)character.GetComponent<Animator>().speed = value; }
    }

}
