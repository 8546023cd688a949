using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Drives the charge visuals through a static mode: 1 charging, 2 burst, 3 charged loop, 4 start
/// fade, 0 idle.
/// </summary>
public class PlayerChargeAttackVfxScript : MonoBehaviour
{
    [SerializeField] private GameObject chargingObj;
    [SerializeField] private GameObject skillChargedObj;
    [SerializeField] private GameObject chargeBurstObj;

    [SerializeField] private ParticleSystem[] loopingParticleSystemArray;
    [SerializeField] private Light2D skillChargedLight;
    [SerializeField] private ParticleSystem[] allParticleSystemArray;

    [SerializeField] private AnimationCurve fadeCurve;

    [SerializeField] private Color[] particleColorsArrayCyan;
    [SerializeField] private Color[] particleColorsArrayBlue;
    [SerializeField] private Color[] particleColorsArrayPurple;

    /// <summary>
    /// Slot 2 is never filled, so a color index of 2 has no array to read.
    /// </summary>
    private Color[][] particleColorsArrayOfArrays = new Color[3][];

    /// <summary>
    /// Statics let other scripts change colors and mode without a reference, which assumes a single
    /// instance.
    /// </summary>
    public static Player.PlayerChargedSkills currentParticleColors;
    private Player.PlayerChargedSkills lastParticleColors;

    public static bool chargedEffectLoopIsActive;
    private static bool isFading;
    private static int vfxCurrentModifier;

    private float curveTime;
    private float animationCurveEndTime;

    private int notChargedColor;

    private Color workColor;
    private EventInstance soundInstance;

    private ParticleSystem.MainModule work;

    private void OnEnable()
    {
        particleColorsArrayOfArrays[0] = particleColorsArrayCyan;
        // Purple goes in slot 1, so the blue colors are never used.
        particleColorsArrayOfArrays[1] = particleColorsArrayPurple;

        currentParticleColors = Player.PlayerChargedSkills.none;
        lastParticleColors = currentParticleColors;

        chargedEffectLoopIsActive = false;

        chargingObj.SetActive(false);
        chargeBurstObj.SetActive(false);
        skillChargedObj.SetActive(false);

        vfxCurrentModifier = 0;
        isFading = false;
        curveTime = 0f;

        // Throws if the fade curve has no keys.
        Keyframe lastKey = fadeCurve[fadeCurve.length - 1];
        animationCurveEndTime = lastKey.time;

        notChargedColor = 0;

        // Without cyan unlocked the idle colors switch to the purple set.
        if (!DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN))
        {
            notChargedColor = 1;
        }

        for (int c = 0; c < allParticleSystemArray.Length; c++)
        {
            work = allParticleSystemArray[c].main;
            // Each particle system takes the color at its own index, so every color array must be
            // at least as long as the particle system array.
            work.startColor = particleColorsArrayOfArrays[notChargedColor][c];
        }
    }

    private void Update()
    {
        //Atualiza as cores utilizadas.
        if (currentParticleColors != lastParticleColors)
        {
            lastParticleColors = currentParticleColors;

            for (int c = 0; c < allParticleSystemArray.Length; c++)
            {
                work = allParticleSystemArray[c].main;
                // Skill values are one above their color slot, so cyan (1) uses slot 0; setting
                // none here would index -1.
                work.startColor = particleColorsArrayOfArrays[(int)currentParticleColors - 1][c];
            }

            // The light takes the last color of the set.
            skillChargedLight.color = particleColorsArrayOfArrays[(int)currentParticleColors - 1][particleColorsArrayOfArrays[(int)currentParticleColors - 1].Length - 1];
            skillChargedLight.intensity = 1f;
        }

        //Atualiza o modo do script.
        //Modo 1, habilita a partícula que fica ao redor da alma do jogador enquanto espera-se segurando o botão.
        if (vfxCurrentModifier == 1 && !chargingObj.activeSelf)
        {
            for (int c = 0; c < loopingParticleSystemArray.Length; c++)
            {
                work = loopingParticleSystemArray[c].main;
                work.startColor = ReturnColorWithTargetOpacity(work.startColor.color, 1f);
            }

            skillChargedLight.intensity = 1f;

            chargedEffectLoopIsActive = true;

            chargingObj.SetActive(true);
            chargeBurstObj.SetActive(false);
            skillChargedObj.SetActive(false);

            // The charging sound instance is created once and restarted on later charges.
            if (!soundInstance.isValid())
            {
                soundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.playerChargedSkillsCharging);
            }

            RuntimeManager.AttachInstanceToGameObject(soundInstance, gameObject, false);
            soundInstance.start();
        }
        //Modo 2, habilita a partícula de explosão do skillCharged.
        else if (vfxCurrentModifier == 2)
        {
            // On the frame after the burst object is active it is turned off and back on, so the
            // burst restarts.
            if (chargeBurstObj.activeSelf)
            {
                chargeBurstObj.SetActive(false);
            }
            else
            {
                chargeBurstObj.SetActive(true);
                chargingObj.SetActive(false);

                if (GameMaster.playerStaticRef.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.cyan)
                {
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerChargedSkillsBurstCyan, transform.position);
                }
                else if (GameMaster.playerStaticRef.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.purple)
                {
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerChargedSkillsBurstPurple, transform.position);
                }

                // Moving to mode 3 at once makes the burst run only once per charge.
                vfxCurrentModifier = 3;
            }
        }
        //Modo 3, vai habilitar a partícula que fica ao redor da alma do jogador enquanto o skill estiver sendo utilizado.
        else if (vfxCurrentModifier == 3 && !skillChargedObj.activeSelf)
        {
            skillChargedObj.SetActive(true);
            chargedEffectLoopIsActive = true;
        }
        //Modo 4: diminui incrementalmente a opacidade da curva de animação do skillCharged.
        else if (vfxCurrentModifier == 4 && !isFading)
        {
            // Mode is cleared before fading so a new charge during the fade is seen as nonzero and
            // cancels it.
            vfxCurrentModifier = 0;
            curveTime = 0f;
            isFading = true;
            soundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        if (isFading)
        {
            curveTime += Time.deltaTime;

            skillChargedLight.intensity = fadeCurve.Evaluate(curveTime);

            for (int c = 0; c < loopingParticleSystemArray.Length; c++)
            {
                work = loopingParticleSystemArray[c].main;
                work.startColor = ReturnColorWithTargetOpacity(work.startColor.color, fadeCurve.Evaluate(curveTime));
            }

            // The fade continues one extra second past the curve's last key, or stops early if a
            // new mode is set.
            if (curveTime >= animationCurveEndTime + 1 || vfxCurrentModifier != 0)
            {
                ResetParticles();
            }
        }
    }

    /// <summary>
    /// Desativa visualmente todos os objetos e reseta todos os valores para que o objeto possa ser reutilizado da Pool.
    /// </summary>
    public void ResetParticles()
    {
        isFading = false;
        chargedEffectLoopIsActive = false;

        chargingObj.SetActive(false);
        chargeBurstObj.SetActive(false);
        skillChargedObj.SetActive(false);

        notChargedColor = 0;

        if (!DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN))
        {
            notChargedColor = 1;
        }

        for (int c = 0; c < allParticleSystemArray.Length; c++)
        {
            work = allParticleSystemArray[c].main;
            work.startColor = particleColorsArrayOfArrays[notChargedColor][c];
        }
    }

    /// <summary>
    /// Altera o modo para o estado de fading, que vai desativar as partículas aos pouquinhos para evitar a dessincronia da partícula.
    /// </summary>
    public static void SetIsFadingToTrue()
    {
        // A fade is only requested while an effect is running, so an idle object stays idle.
        if (vfxCurrentModifier != 0)
        {
            vfxCurrentModifier = 4;
        }
    }

    /// <summary>
    /// Altera o modo para o estado de carregamento.
    /// </summary>
    public static void SetEffectModeToCharging()
    {
        vfxCurrentModifier = 1;
    }

    /// <summary>
    /// Altera o modo para o estado de carregado.
    /// </summary>
    public static void SetEffectModeToCharged()
    {
        vfxCurrentModifier = 2;
    }

    /// <summary>
    /// Altera as cores utilizadas para o carregadado e para o carregamento.
    /// </summary>
    /// <param name="skillColor"> O skill que foi utilizado, e cujas cores deseja-se alterar. </param>
    public static void SetCurrentParticleColors(Player.PlayerChargedSkills skillColor)
    {
        currentParticleColors = skillColor;
    }

    /// <summary>
    /// Utilizado para diminuir gradativamente a opacidade das partícula.
    /// </summary>
    /// <param name="color"> Qual a cor que deseja-se trabalhar. </param>
    /// <param name="opacity"> Qual a opacidade que deseja-se utilizar para a partícula. </param>
    /// <returns> A cor com a opacidade desejada. </returns>
    private Color ReturnColorWithTargetOpacity(Color color, float opacity)
    {
        // Writes into a shared field and returns a copy, so callers do not share the result.
        workColor.a = opacity;
        workColor.b = color.b;
        workColor.g = color.g;
        workColor.r = color.r;

        return workColor;
    }

    private void OnDisable()
    {
        ResetParticles();
    }
}
