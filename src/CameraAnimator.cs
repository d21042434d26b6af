/*
 * Plays the camera's Shake animation trigger whenever Gameplay reports that a ball was destroyed.
 */
using UnityEngine;

public class CameraAnimator : MonoBehaviour
{
    private Animator animator;

    public const string SHAKE = "Shake";

    private void Start()
    {
        animator = GetComponent<Animator>();
        Gameplay.Instance.EventOnBallDestroyed += Shake;
    }

    public void Shake()
    {
        animator.SetTrigger(SHAKE);
    }
}
