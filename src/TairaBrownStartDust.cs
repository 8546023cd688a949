/*
 * Slides the object horizontally on each enable with a linear tween lasting
 * brownFirstSweepDuration, covering twice brownFirstSweepPosition.x toward its facing. For
 * example, an offset of 3 with the object turned 180 degrees about Y (right.x = -1) moves it 6
 * units left.
 */
using UnityEngine;
using DG.Tweening;

public class TairaBrownStartDust : MonoBehaviour
{
    TairaBossScript tairaBoss;
    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        transform.DOMoveX(transform.position.x + tairaBoss.tairaData.brownFirstSweepPosition.x * 2 * transform.right.x, tairaBoss.tairaData.brownFirstSweepDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
        });
    }
}
