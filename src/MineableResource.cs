/*
 * A resource node that is mined over two seconds and then replaced by its output resource and an
 * optional leftover object. startMining stores a callback, records the start time and starts sound
 * and particles. While isMining is true, Update polls that time and calls executeMining once more
 * than two seconds have passed; stopMining cancels instead. Both completion and cancellation call
 * the stored callback, which is cleared after use so it runs at most once per startMining.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(AudioSource))]
public class MineableResource : MonoBehaviour
{
    public static string tagName = "MineableResource";
    TimeSpan miningDuration = new TimeSpan(0, 0, 2);

    /// <summary>
    /// Null means no timer is running; it is cleared on completion or stop so processMining does
    /// nothing until the next start.
    /// </summary>
    DateTime? onMiningStarted;

    public ResourceBase output;
    public Tools requiredToolType;

    private AudioSource audioSource;
    public AudioClip miningSound;
    public bool isMining;

    public GameObject leftOverAfterWasMined;

    public ParticleSystem particleWhenMining;
    public string miningAnimationName;

    private Action stopMiningCallback;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isMining)
        {
            processMining();
        }
    }
    private void processMining()
    {
        if (onMiningStarted != null)
        {
            var diff = DateTime.Now - onMiningStarted;
            if (diff > miningDuration)
            {
                onMiningStarted = null;
                executeMining();
            }
        }
    }
    public bool canBeProcessedByTool(Tool tool)
    {
        // A tool can mine this node only when its type matches exactly.
        return this.requiredToolType == tool.toolType;
    }

    public void executeMining()
    {
        Transform res = Instantiate(this.output).transform;
        res.transform.position = this.transform.position;
        // Output is placed at the node's X and Z on the ground plane (Y 0) with no rotation.
        res.transform.position = new Vector3(this.transform.position.x, 0, this.transform.position.z);

        res.transform.rotation = Quaternion.identity;
        if (this.leftOverAfterWasMined != null)
        {
            GameObject obj = Instantiate(this.leftOverAfterWasMined);
            obj.transform.position = this.transform.position;
            obj.transform.position = new Vector3(obj.transform.position.x, 0, obj.transform.position.z);

            obj.transform.rotation = Quaternion.identity;

        }
        callStopMiningCallback();
        // The callback runs before the node destroys itself, and destruction ends any further
        // Update polling.
        Destroy(this.gameObject);


    }
    public void startMining(Action callback)
    {
        // A second call while mining keeps the first callback and start time.
        if (this.isMining)
        {
            return;
        }
        this.stopMiningCallback = callback;
        this.onMiningStarted = DateTime.Now;
        this.isMining = true;
        this.audioSource.PlayOneShot(miningSound);
        playMiningParticle(true);

    }

    private void playMiningParticle(bool play)
    {

        if (particleWhenMining != null)
        {
            if (play)
            {
                particleWhenMining.Play();
            }
            else
            {
                particleWhenMining.Stop();
            }
        }
    }

    void OnTriggerExit1(Collider other)
    {
        if (other.gameObject.CompareTag(PlayerController.tagName))
        {
            this.audioSource.Stop();
            this.onMiningStarted = null;
            callStopMiningCallback();
        }
    }

    private void callStopMiningCallback()
    {
        if (stopMiningCallback != null)
        {
            this.stopMiningCallback();
            this.stopMiningCallback = null;
        }
    }
    public void stopMining()
    {
        this.audioSource.Stop();
        this.onMiningStarted = null;
        this.isMining = false;
        playMiningParticle(false);
        callStopMiningCallback();

    }
}
