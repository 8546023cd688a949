/*
 * Drives arena rain: default rain particles, an animated sprite loop, randomly timed ceiling drips
 * and step water flows, an FMOD rain loop, and the switch to red rain. Awake sets all this up
 * unless hubRain is set and RED is in the defeated list. In that case the default rain objects are
 * hidden and defaultRainIsActive stays false, so Update does nothing. Drips and flows come from
 * redArenaObjPool, a list of inactive objects that ActivateObjectFromPool takes from and the
 * return methods here or in ReturnToRedArenaPoolScript add back to. StartRedRain shows red rain
 * and stops default rain, and StopRedRain stops red rain and the sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class RedArenaRainParticlesHandlerScript : MonoBehaviour {
    [SerializeField] private bool hubRain;

    [SerializeField] private ParticleSystem[] defaultRainArray;
    [SerializeField] private ParticleSystem[] redRainArray;
    [SerializeField] private ParticleSystem redRainAntecipation;

    [SerializeField] float rainLoopFrameHoldTime = 0.1f;
    [SerializeField] SpriteRenderer[] rainLoopSpriteRenderers;
    [SerializeField] Sprite[] rainLoopSprites;
    /// <summary>
    /// Holds one frame index per rain loop renderer, in the same order. It is filled only in
    /// Awake's setup branch, which is also the only branch that lets Update read it.
    /// </summary>
    List<int> rainLoopCurrentIndexList = new List<int>();
    /// <summary>
    /// Reused for every spawn position.
    /// </summary>
    Vector2 workVector = new Vector2(0f, 0f);

    [SerializeField] GameObject objWaterFlow;
    [SerializeField] GameObject objDropCeiling;
    [SerializeField] Transform ceilingLeftDripPositionMin;
    [SerializeField] Transform ceilingLeftDripPositionMax;
    [SerializeField] Transform ceilingRightDripPositionMin;
    [SerializeField] Transform ceilingRightDripPositionMax;
    [SerializeField] Transform stepLowDripPositionMin;
    [SerializeField] Transform stepLowDripPositionMax;
    [SerializeField] Transform stepHighDripPositionMin;
    [SerializeField] Transform stepHighDripPositionMax;
    [SerializeField] Transform[] waterFlowForegroundPossiblePositions;
    [SerializeField] float timeBetweenFlowSpawns;
    /// <summary>
    /// A fraction of the base time. Each interval is drawn from base ± base × modifier.
    /// </summary>
    [Range(0.0f, 1.0f)] [SerializeField] float timeBetweenFlowSpawnsRandomModifier;
    [SerializeField] float timeBetweenDropSpawns;
    [Range(0.0f, 1.0f)] [SerializeField] float timeBetweenDropSpawnsRandomModifier;
    float modifiedFlowSpawnTime;
    float modifiedDropSpawnTime;
    float lastFlowSpawnTime = 0.0f;
    float lastDropSpawnTime = 0.0f;
    float lastRainLoopUpdateTime = 0.0f;

    EventInstance rainSoundEventInstance;
    bool defaultRainIsActive;
    [SerializeField] EventReference defaultRainSound;
    public List<GameObject> redArenaObjPool;

    private void Awake() {
        if(!hubRain || !DataSingleton.defeatedKamiList.Contains(DataSingleton.Kami.RED)) {
            CreatePool();

            // With a base of 2 and a modifier of 0.25, the first drop interval falls between 1.5
            // and 2.5 seconds.
            modifiedDropSpawnTime = timeBetweenDropSpawns + Random.Range(-timeBetweenDropSpawns * timeBetweenDropSpawnsRandomModifier, timeBetweenDropSpawns * timeBetweenDropSpawnsRandomModifier);
            modifiedFlowSpawnTime = timeBetweenFlowSpawns + Random.Range(-timeBetweenFlowSpawns * timeBetweenFlowSpawnsRandomModifier, timeBetweenFlowSpawns * timeBetweenFlowSpawnsRandomModifier);

            for(int i=0; i < rainLoopSpriteRenderers.Length; i++) {
                // Random starting frames keep the renderers out of step. The upper bound is
                // excluded, so every index is valid.
                rainLoopCurrentIndexList.Add(Random.Range(0, rainLoopSprites.Length));
            }

            defaultRainIsActive = true;

            // With no event assigned, no instance is created, and the later isValid checks skip
            // the sound.
            if(!defaultRainSound.IsNull) {
                rainSoundEventInstance = AudioSingletonScript.Instance.CreateEventInstance(defaultRainSound);
                RuntimeManager.AttachInstanceToGameObject(rainSoundEventInstance, gameObject);
                rainSoundEventInstance.start();
            }
        }
        else {
            for(int i = 0; i < defaultRainArray.Length; i++) {
                defaultRainArray[i].gameObject.SetActive(false);
            }
            for(int i = 0; i < rainLoopSpriteRenderers.Length; i++) {
                rainLoopSpriteRenderers[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable() {
        // Restarts the rain sound only when it isn't already playing or starting, so re-enabling
        // never starts it twice.
        if(rainSoundEventInstance.isValid()) {
            FMOD.Studio.PLAYBACK_STATE playback;
            rainSoundEventInstance.getPlaybackState(out playback);
            switch(playback) {
                case FMOD.Studio.PLAYBACK_STATE.PLAYING:
                case FMOD.Studio.PLAYBACK_STATE.STARTING:
                    break;
                default:
                    rainSoundEventInstance.start();
                    break;
            }
        }
        // The surface parameter follows whether default rain is on.
        if(defaultRainIsActive) {
            AudioSingletonScript.Instance.SetGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString, 2.0f);
        }
        else {
            AudioSingletonScript.Instance.SetGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString, 0.0f);
        }
    }

    private void OnDisable() {
        if(rainSoundEventInstance.isValid()) {
            rainSoundEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    private void Update() {
        if(defaultRainIsActive) {
            // Advances every renderer one frame each rainLoopFrameHoldTime, wrapping at the end.
            // With 4 sprites, index 3 goes to 0. Only one frame advances per Update even if more
            // time has passed.
            if(Time.time >= lastRainLoopUpdateTime + rainLoopFrameHoldTime) {
                lastRainLoopUpdateTime = Time.time;
                for(int i = 0; i < rainLoopSpriteRenderers.Length; i++) {
                    if(rainLoopCurrentIndexList[i] < rainLoopSprites.Length - 1) {
                        rainLoopCurrentIndexList[i]++;
                    }
                    else {
                        rainLoopCurrentIndexList[i] = 0;
                    }
                    rainLoopSpriteRenderers[i].sprite = rainLoopSprites[rainLoopCurrentIndexList[i]];
                }
            }

            //Drops
            if(objDropCeiling != null && Time.time >= lastDropSpawnTime + modifiedDropSpawnTime) {
                lastDropSpawnTime = Time.time;
                modifiedDropSpawnTime = timeBetweenDropSpawns + Random.Range(-timeBetweenDropSpawns * timeBetweenDropSpawnsRandomModifier, timeBetweenDropSpawns * timeBetweenDropSpawnsRandomModifier);

                if(Random.Range(0, 2) == 0) {
                    workVector.Set(Random.Range(ceilingLeftDripPositionMin.position.x, ceilingLeftDripPositionMax.position.x), ceilingLeftDripPositionMin.position.y);
                }
                else {
                    workVector.Set(Random.Range(ceilingRightDripPositionMin.position.x, ceilingRightDripPositionMax.position.x), ceilingRightDripPositionMin.position.y);
                }

                ActivateObjectFromPool(objDropCeiling, workVector, Quaternion.Euler(0.0f, 0.0f, 0.0f));
            }

            //Water flow
            if(objWaterFlow != null && Time.time >= lastFlowSpawnTime + modifiedFlowSpawnTime) {
                lastFlowSpawnTime = Time.time;
                modifiedFlowSpawnTime = timeBetweenFlowSpawns + Random.Range(-timeBetweenFlowSpawns * timeBetweenFlowSpawnsRandomModifier, timeBetweenFlowSpawns * timeBetweenFlowSpawnsRandomModifier);

                if(Random.Range(0, 2) == 0) {
                    workVector.Set(Random.Range(stepLowDripPositionMin.position.x, stepLowDripPositionMax.position.x), stepLowDripPositionMin.position.y);
                }
                else {
                    workVector.Set(Random.Range(stepHighDripPositionMin.position.x, stepHighDripPositionMax.position.x), stepHighDripPositionMin.position.y);
                }

                ActivateObjectFromPool(objWaterFlow, workVector, Quaternion.Euler(0.0f, 0.0f, 0.0f));
            }
        }
    }

    public void CreatePool() {
        redArenaObjPool = new List<GameObject>();
    }
    public GameObject SearchPool(string name) {
        // Returns the first pooled object whose name contains the given name, or null when none
        // matches or the pool is empty. Instantiated copies carry a "(Clone)" suffix, so the match
        // still works.
        GameObject temp = redArenaObjPool.Find(x => x.name.Contains(name));
        if(temp != null) return temp;
        return null;
    }
    public void ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation) {
        // GameObject.ToString appends " (UnityEngine.GameObject)" to the name. Stripping it leaves
        // the prefab name to search for.
        GameObject temp = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if(temp != null) {
            // Taken out of the list so the same object isn't handed out twice while active.
            redArenaObjPool.Remove(temp);
            temp.transform.SetPositionAndRotation(position, rotation);
        }
        else {
            // On a pool miss a new instance is made. It joins the pool only when it is returned.
            temp = Instantiate(reference, position, rotation);
        }
        temp.SetActive(true);
    }
    public void ReturnObjectToPool(GameObject obj) {
        redArenaObjPool.Add(obj);
        obj.SetActive(false);
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
    }
    public void ReturnObjectToPool(GameObject obj, float time) {
        if(obj != null) {
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }
    private IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time) {
        yield return new WaitForSeconds(time);
        // The object may have been destroyed during the wait.
        if(obj != null) {
            redArenaObjPool.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        }
    }

    public void StartRedRainAntecipation() {
        redRainAntecipation.gameObject.SetActive(true);
    }
    public void StopRedRainAntecipation() {
        redRainAntecipation.Stop();
    }
    public void StartRedRain() {
        // Activates the parent of the first red rain system, which shows the red rain systems
        // under it. The array must not be empty.
        redRainArray[0].transform.parent.gameObject.SetActive(true);

        //Turn off default rain
        StopDefaultRain(false);
    }
    public void StopDefaultRain(bool alsoStopSound) {
        // The guard makes the shutdown run once.
        if(defaultRainIsActive) {
            defaultRainIsActive = false;

            for(int i=0; i<defaultRainArray.Length; i++) {
                defaultRainArray[i].Stop();
            }
            // Hides the container of the sprite loop renderers, so the array must not be empty.
            rainLoopSpriteRenderers[0].transform.parent.gameObject.SetActive(false);
            if(alsoStopSound) {
                rainSoundEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }
    }
    public void StopRedRain() {
        for(int i = 0; i < redRainArray.Length; i++) {
            redRainArray[i].Stop();
        }

        rainSoundEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        StopRedRainAntecipation();
    }
}
