/*
 * Plays the "Add" and "Minus" cash animations on this object's Animator. It also forwards an
 * animation event to EventOnChangeCash, so listeners react at a frame the animation chooses.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class CashAnimator : MonoBehaviour
{
    [SerializeField] Text minusText;

    public event Action EventOnChangeCash;

    Animator _animator;

    private void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void AddCash()
    {
        _animator.SetTrigger("Add");
    }

    public void MinusCash(int amount)
    {
        // The amount is written before the trigger fires, so the minus animation shows the new
        // value from its first frame.
        minusText.text = amount.ToString();
        _animator.SetTrigger("Minus");
    }

    // Called via animator
    public void AnimationEventOnChangeCash()
    {
        if (EventOnChangeCash != null)
            EventOnChangeCash();
    }
}
