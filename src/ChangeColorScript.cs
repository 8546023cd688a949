/*
 * Holds serialized sprite renderers, two colors and a change curve, plus two public methods that
 * event bindings can call.
 */
using UnityEngine;

public class ChangeColorScript : MonoBehaviour
{
    [SerializeField] private SpriteRenderer[] spriteRenderersToChange;
    [SerializeField] private Color color1;
    [SerializeField] private Color color2;
    [SerializeField] private AnimationCurve changeCurve;

    private float curveTime;

    public void ChangeToColor1()
    {

    }

    public void ChangeToColor2()
    {

    }
}
