/*
 * Writes inspector-set TextMeshPro shader values onto the text's font material once at Start: face
 * dilate, outline colour, width and softness, and an optional underlay. Reading fontMaterial gives
 * this text its own material instance, so these settings do not spread to other texts that share
 * the font asset.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using TMPro;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(TMP_Text))]
public class TextMaterialScript : MonoBehaviour
{
    [SerializeField] private Color outlineColor = Color.white;
    [SerializeField] private Color underlayColor = Color.white;

    private TMP_Text text;
    [SerializeField, Range(-1.0f, 1.0f)] private float faceDilate;
    [SerializeField, Range(0.0f, 1.0f)] private float faceSoftness;
    [SerializeField, Range(-1.0f, 1.0f)] private float outlineThickness;
    [SerializeField] private bool underlayIsActive;
    [SerializeField, Range(-1.0f, 1.0f)] private float underlayOffsetX;
    [SerializeField, Range(-1.0f, 1.0f)] private float underlayOffsetY;
    [SerializeField, Range(-1.0f, 1.0f)] private float underlayDilate;
    [SerializeField, Range(0.0f, 1.0f)] private float underlaySoftness;

    private void Awake()
    {
        text = GetComponent<TMP_Text>();
    }

    private void Start()
    {
        // The underlay values only show while the underlay keyword is enabled. When
        // underlayIsActive is false, the keyword is turned off and the underlay fields are
        // ignored.
        if(underlayIsActive)
        {
            text.fontMaterial.EnableKeyword(ShaderUtilities.Keyword_Underlay);
            text.fontMaterial.SetFloat(ShaderUtilities.ID_UnderlayOffsetX, underlayOffsetX);
            text.fontMaterial.SetFloat(ShaderUtilities.ID_UnderlayOffsetY, underlayOffsetY);
            text.fontMaterial.SetColor(ShaderUtilities.ID_UnderlayColor, underlayColor);
            text.fontMaterial.SetFloat(ShaderUtilities.ID_UnderlayDilate, underlayDilate);
            text.fontMaterial.SetFloat(ShaderUtilities.ID_UnderlaySoftness, underlaySoftness);
        } 
        else
        {
            text.fontMaterial.DisableKeyword(ShaderUtilities.Keyword_Underlay);
        }

        text.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, faceDilate);
        text.fontMaterial.SetColor(ShaderUtilities.ID_OutlineColor, outlineColor);
        // faceSoftness is written to the outline softness property, not to a face property.
        text.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineSoftness, faceSoftness);
        text.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, outlineThickness);
    }
}
