using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Sits beside GameMaster's PlayerInput and turns the "Gameplay" and "UI" actions into the flags
/// the states read. Pressed inputs (jump, attack, dodge, pause) stay true for inputHoldTime
/// seconds or until used; held inputs follow the button.
/// </summary>
public class InputHandler : MonoBehaviour
{
    public enum PlayerInputType { none, keyboard, gamepad }

    public static IInteractive CurrentInteractive { get; set; }
    public static PlayerInputType currentPlayerInputType;

    [SerializeField] private float inputHoldTime = 0.2f;
    /// <summary>
    /// Charge held for less than this does not start the charging effect, matching the HUD fill
    /// that stays hidden below 0.15 s.
    /// </summary>
    [SerializeField] private float chargeEffectStartTime = 0.15f;

    public bool JumpInput { get; private set; }
    public bool BasicAttackInput { get; private set; }
    public bool IsHoldingBasicAttackInput { get; private set; }
    public bool DodgeRollInput { get; private set; }
    public bool DodgeInputReset { get; private set; } = true;
    public bool ShieldInput { get; private set; }
    public float ShieldInputStartTime { get; set; } = -999f;
    public bool UpModifierInput { get; private set; }
    public bool DownModifierInput { get; private set; }
    public bool DropDownPlatformInput { get; private set; }
    public bool PauseInput { get; private set; }
    public bool FishingInput { get; private set; }
    public bool CancelCutscene { get; private set; }
    public int NormalizedInputX => (inputRight ? 1 : 0) - (inputLeft ? 1 : 0);
    public int NormalizedNavigationInputY { get; private set; }
    public float CurrentChargeTime { get; private set; }

    private bool inputLeft;
    private bool inputRight;
    private bool canStartToCharge;
    private bool canOffsetVirtualCamera;
    private bool lastInputWasGamepad;
    private bool anyInputReceived;
    private float jumpInputStartTime;
    private float basicAttackInputStartTime;
    private float dodgeRollInputStartTime;
    private float pauseInputStartTime;

    private PlayerInput playerInput;
    private List<(InputAction action, System.Action<InputAction.CallbackContext> handler)> boundActions = new List<(InputAction, System.Action<InputAction.CallbackContext>)>();

    private void Awake()
    {
        // The static survives scene loads, so an interactive from the last scene is dropped.
        CurrentInteractive = null;
        playerInput = GetComponent<PlayerInput>();
    }

    private void Start()
    {
        InputActionMap gameplay = playerInput.actions.FindActionMap("Gameplay", true);
        InputActionMap ui = playerInput.actions.FindActionMap("UI", true);

        Bind(gameplay, "Left", OnLeftInput);
        Bind(gameplay, "Right", OnRightInput);
        Bind(gameplay, "Up", OnUpInput);
        Bind(gameplay, "Down", OnDownInput);
        Bind(gameplay, "Jump", OnJumpInput);
        Bind(gameplay, "BasicAttack", OnBasicAttackInput);
        Bind(gameplay, "DodgeRoll", OnDodgeRollInput);
        Bind(gameplay, "Shield", OnShieldInput);
        Bind(gameplay, "Interact", OnInteractInput);
        Bind(gameplay, "Pause", OnPauseInput);
        Bind(ui, "Pause", OnPauseInput);
        Bind(ui, "Navigate", OnNavigateInput);
    }

    private void Bind(InputActionMap map, string actionName, System.Action<InputAction.CallbackContext> handler)
    {
        InputAction action = map.FindAction(actionName, true);
        action.performed += handler;
        action.canceled += handler;
        boundActions.Add((action, handler));
    }

    private void OnDestroy()
    {
        foreach (var bound in boundActions)
        {
            bound.action.performed -= bound.handler;
            bound.action.canceled -= bound.handler;
        }
        boundActions.Clear();
    }

    private void Update()
    {
        // Buffered presses expire when nothing used them in time.
        if (JumpInput && Time.time >= jumpInputStartTime + inputHoldTime)
        {
            JumpInput = false;
        }
        if (BasicAttackInput && Time.time >= basicAttackInputStartTime + inputHoldTime)
        {
            BasicAttackInput = false;
        }
        if (DodgeRollInput && Time.time >= dodgeRollInputStartTime + inputHoldTime)
        {
            DodgeRollInput = false;
        }
        if (PauseInput && Time.unscaledTime >= pauseInputStartTime + inputHoldTime)
        {
            PauseInput = false;
        }

        // A gamepad player whose gamepad is gone gets the missing-controller warning.
        ControllerMissingWarning.noValidControllersInScheme = currentPlayerInputType == PlayerInputType.gamepad && Gamepad.current == null;

        UpdateCharge();
    }

    /// <summary>
    /// Holding the attack builds the charge: cyan is reached at the bow's charge time and purple at
    /// the decoy's, each only with its kami's skill unlocked.
    /// </summary>
    private void UpdateCharge()
    {
        Player player = GameMaster.playerStaticRef;
        if (player == null || !canStartToCharge || !IsHoldingBasicAttackInput) return;

        bool cyanUnlocked = DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN);
        bool purpleUnlocked = DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE);
        if (!cyanUnlocked && !purpleUnlocked) return;

        float lastChargeTime = CurrentChargeTime;
        CurrentChargeTime += Time.deltaTime;

        if (lastChargeTime < chargeEffectStartTime && CurrentChargeTime >= chargeEffectStartTime && player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.none)
        {
            PlayerChargeAttackVfxScript.SetEffectModeToCharging();
        }

        Player.PlayerChargedSkills reached = player.PlayerCurrentChargedSkill;
        if (purpleUnlocked && CurrentChargeTime >= player.playerData.playerDecoyData.decoySkillChargeTime)
        {
            reached = Player.PlayerChargedSkills.purple;
        }
        else if (cyanUnlocked && CurrentChargeTime >= player.playerData.playerBowData.bowSkillChargeTime)
        {
            reached = Player.PlayerChargedSkills.cyan;
        }

        if (reached != player.PlayerCurrentChargedSkill)
        {
            player.PlayerCurrentChargedSkill = reached;
            PlayerChargeAttackVfxScript.SetCurrentParticleColors(reached);
            PlayerChargeAttackVfxScript.SetEffectModeToCharged();
        }
    }

    private void ReadDevice(InputAction.CallbackContext context)
    {
        if (context.control != null)
        {
            anyInputReceived = true;
            lastInputWasGamepad = context.control.device is Gamepad;
            UpdateControlScheme();
        }
    }

    /// <summary>
    /// The scheme follows the device of the last action used; before any input it stays none.
    /// </summary>
    public void UpdateControlScheme()
    {
        if (anyInputReceived)
        {
            currentPlayerInputType = lastInputWasGamepad ? PlayerInputType.gamepad : PlayerInputType.keyboard;
        }
    }

    #region Callbacks
    private void OnLeftInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        inputLeft = context.performed;
    }

    private void OnRightInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        inputRight = context.performed;
    }

    private void OnUpInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        UpModifierInput = context.performed;
    }

    private void OnDownInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        DownModifierInput = context.performed;
        DropDownPlatformInput = context.performed;
    }

    private void OnJumpInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        if (context.performed)
        {
            JumpInput = true;
            jumpInputStartTime = Time.time;
        }
    }

    private void OnBasicAttackInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        if (context.performed)
        {
            BasicAttackInput = true;
            basicAttackInputStartTime = Time.time;
            IsHoldingBasicAttackInput = true;
        }
        else if (context.canceled)
        {
            IsHoldingBasicAttackInput = false;
            // A release before any skill was reached drops the charge; a reached skill waits for
            // the states to use it.
            if (GameMaster.playerStaticRef == null || GameMaster.playerStaticRef.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.none)
            {
                CurrentChargeTime = 0f;
                PlayerChargeAttackVfxScript.SetIsFadingToTrue();
            }
        }
    }

    private void OnDodgeRollInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        if (context.performed)
        {
            DodgeRollInput = true;
            dodgeRollInputStartTime = Time.time;
        }
        DodgeInputReset = !context.performed;
    }

    private void OnShieldInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        if (context.performed)
        {
            ShieldInputStartTime = Time.time;
        }
        ShieldInput = context.performed;
    }

    private void OnInteractInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        FishingInput = context.performed;
        if (context.performed && CurrentInteractive != null)
        {
            CurrentInteractive.PerformInteraction();
        }
    }

    private void OnPauseInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        if (context.performed)
        {
            PauseInput = true;
            // Unscaled, so the press still expires while the pause holds timeScale at 0.
            pauseInputStartTime = Time.unscaledTime;
        }
        CancelCutscene = context.performed;
    }

    private void OnNavigateInput(InputAction.CallbackContext context)
    {
        ReadDevice(context);
        float y = context.canceled ? 0f : context.ReadValue<Vector2>().y;
        NormalizedNavigationInputY = Mathf.Abs(y) >= 0.5f ? (int)Mathf.Sign(y) : 0;
    }
    #endregion

    #region Used by the states
    public void SetJumpInputToFalse()
    {
        JumpInput = false;
    }

    public void SetBasicAttackInputToFalse()
    {
        BasicAttackInput = false;
    }

    public void SetShieldInputToFalse()
    {
        ShieldInput = false;
    }

    public void SetDodgeRollInputToFalse()
    {
        DodgeRollInput = false;
    }

    public void SetPauseInputToFalse()
    {
        PauseInput = false;
    }

    public void SetInputLeftToFalse()
    {
        inputLeft = false;
    }

    public void SetInputRightToFalse()
    {
        inputRight = false;
    }

    public void SetCanStartToChargeToBoolean(bool targetValue)
    {
        canStartToCharge = targetValue;
    }

    public void SetCanOffsetVirtualCameraTo(bool targetValue)
    {
        canOffsetVirtualCamera = targetValue;
    }

    /// <summary>
    /// Restarts the buffer of a dodge pressed during a skill, so it still fires when the skill
    /// ends.
    /// </summary>
    public void ResetDodgeRollInputStartTime()
    {
        dodgeRollInputStartTime = Time.time;
    }

    /// <summary>
    /// Drops the charge and any charged skill. With blockCharging, charging stays off until a state
    /// allows it again through SetCanStartToChargeToBoolean.
    /// </summary>
    public void ResetCurrentChargeTime(bool blockCharging = false)
    {
        CurrentChargeTime = 0f;
        if (blockCharging)
        {
            canStartToCharge = false;
        }
        if (GameMaster.playerStaticRef != null)
        {
            GameMaster.playerStaticRef.PlayerCurrentChargedSkill = Player.PlayerChargedSkills.none;
        }
        PlayerChargeAttackVfxScript.SetIsFadingToTrue();
    }

    /// <summary>
    /// Restarts the charge build-up but keeps a skill already reached.
    /// </summary>
    public void ResetChargedInputReleaseTime()
    {
        CurrentChargeTime = 0f;
    }
    #endregion
}
