/*
 * Creates FMOD event instances from the serialized references when the object is enabled, attaches
 * each to this GameObject and starts it. It keeps every instance in one list so all can be stopped
 * and released together; disabling or destroying the object releases the list, and the next enable
 * creates fresh instances.
 */
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class FmodEventInstanceScript : MonoBehaviour
{
    [SerializeField]
    private EventReference[] eventInstancesToCreate;

    private List<FMOD.Studio.EventInstance> eventInstanceList = new List<FMOD.Studio.EventInstance>();
    /// <summary>
    /// Guards OnEnable so instances are created once per enable cycle. ReleaseEventInstances resets
    /// it to false.
    /// </summary>
    private bool instancesCreated = false;

    void OnEnable()
    {
        if (!instancesCreated) {
            StartEventInstances();
        }
    }

    public void StartEventInstances()
    {
        instancesCreated = true;
        eventInstanceList.Clear();

        for (int i = 0; i < this.eventInstancesToCreate.Length; i++)
        {
            FMOD.Studio.EventInstance instance = AudioSingletonScript.Instance.CreateEventInstance(this.eventInstancesToCreate[i]);
            // Only valid handles are kept and started, so a reference that fails to create an
            // instance is skipped.
            if (instance.isValid())
            {
                eventInstanceList.Add(instance);
                RuntimeManager.AttachInstanceToGameObject(instance, this.gameObject, false);
                instance.start();
            }
        }
    }

    public void CreateEventInstance(EventReference eventReference)
    {
        FMOD.Studio.EventInstance instance = AudioSingletonScript.Instance.CreateEventInstance(eventReference);
        if (instance.isValid()) {
            eventInstanceList.Add(instance);
            RuntimeManager.AttachInstanceToGameObject(instance, this.gameObject, false);
            instance.start();
        }
    }

    public void StartInbetweenAmbience()
    {
        // Added to the same list, so this ambience is released with the rest on disable or
        // destroy.
        FMOD.Studio.EventInstance instance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.inbetweenAmbience);
        if (instance.isValid()) {
            eventInstanceList.Add(instance);
            RuntimeManager.AttachInstanceToGameObject(instance, this.gameObject, false);
            instance.start();
        }
    }

    public void ReleaseEventInstances()
    {
        for (int i = 0; i < eventInstanceList.Count; i++)
        {
            if (eventInstanceList[i].isValid())
            {
                AudioSingletonScript.Instance.StopAndReleaseEventInstance(eventInstanceList[i]);
            }
        }
        eventInstanceList.Clear();
        instancesCreated = false;
    }

    void OnDisable()
    { 
        ReleaseEventInstances();
    }

    void OnDestroy()
    { 
        // If OnDisable already ran and nothing was added since, the list is empty and this call
        // does nothing.
        ReleaseEventInstances();
    }
}
