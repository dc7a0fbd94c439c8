/*
 * Exposes the crate scene's animator and weapon holder to MenuManager.
 */
using UnityEngine;

public class OpenCrateSceneInfo : MonoBehaviour {
    public Animator crateAnimator;
    public Transform CrateGunHolder;
}
