/*
 * Animates a door that swings open for as long as at least one caller holds it open, then shuts
 * after a delay. Open and Close keep a reference count, and only the first Open and the last Close
 * pick the swing side and play sounds. Update reads that count and the close-delay timer every
 * frame to rotate DoorMesh, switch the collider's layer and toggle the open-state collider. A peep
 * cone can be shown or hidden separately, and opening the door fires and clears the hide callback
 * given to ShowPeep.
 */
using System;
using UnityEngine;

public class Door : MonoBehaviour
{
    public float AnimationSpeed = 300f;
    public float Angle = 90;
    public float CloseDelay;
    public Transform DoorMesh;

    public GameObject PeepCone;
    public float PeepSpeed = 0.1f;
    public DarkZoneGameplay DarkZone;

    public bool FullAccess;
    private int m_OpenCounter;
    [HideInInspector] public bool KnockKnock;

    public ActionAudioSettings OpenSound;
    public ActionAudioSettings CloseSound;

    private float m_Angle;
    private float m_Delay;
    private Collider m_DoorCollider;
    private Collider m_OpenedDoorCollider;
    private Vector3 m_PeepConeTargetScale;
    private Vector3 m_PeepConeScale;
    private AudioSource[] m_Source;
    [HideInInspector] public int Settlers;
    private Action m_CancelCallback;

    /// <summary>
    /// The main collider is a trigger, so it does not block bodies, when permission is granted or
    /// when FullAccess is set, whatever value is assigned.
    /// </summary>
    [HideInInspector]
    public bool FullPermission
    {
        get { return m_DoorCollider.isTrigger; }
        set { m_DoorCollider.isTrigger = value || FullAccess; }
    }

    // Use this for initialization
    private void Start()
    {
        m_DoorCollider = GetComponent<Collider>();

        Transform t = transform.FindChild("open_door_collider");
        if (t)
        {
            m_OpenedDoorCollider = t.GetComponent<Collider>();
        }

        if (PeepCone)
        {
            m_PeepConeScale = PeepCone.transform.localScale;
        }

        // Open plays through the first source and Close through the second, so the object needs at
        // least two AudioSource components.
        m_Source = GetComponents<AudioSource>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (DoorMesh)
        {
            // The countdown runs only once nobody holds the door open, so the door stays visually
            // open for CloseDelay seconds after the last Close.
            if (m_OpenCounter == 0 && m_Delay > 0)
            {
                m_Delay -= Time.deltaTime;
            }

            float angle = Mathf.MoveTowardsAngle(DoorMesh.transform.eulerAngles.y,
                m_OpenCounter > 0 || m_Delay > 0 ? m_Angle : 0, Time.deltaTime*AnimationSpeed);


            DoorMesh.transform.eulerAngles = new Vector3(0, angle, 0);

            // eulerAngles.y wraps into 0 to 360, so a door swung to -90 reads as 270 and still
            // counts as open.
            bool opened = DoorMesh.transform.eulerAngles.magnitude > 0.1;
            // Layer 2 while open and layer 0 while shut.
            m_DoorCollider.gameObject.layer = opened ? 2 : 0;

            if (m_OpenedDoorCollider)
            {
                m_OpenedDoorCollider.enabled = opened;
            }
        }

        if (PeepCone && PeepCone.activeSelf)
        {
            Vector3 velocity = Vector3.zero;
            PeepCone.transform.localScale = Vector3.SmoothDamp(PeepCone.transform.localScale, m_PeepConeTargetScale,
                ref velocity, PeepSpeed);
        }
    }

    /// <summary>
    /// True only while the close delay counts down, not while the door is held open.
    /// </summary>
    public bool IsVisualOpened()
    {
        return m_Delay > 0;
    }

    public void Open(Transform _opener)
    {
        Open(_opener.position - transform.position);
    }

    public void Open(Vector3 _direction)
    {
        Vector3 normalize = _direction.normalized;
        float x = Mathf.Abs(normalize.x);
        // A direction with no x component (straight along z, or zero) is ignored and does not
        // raise the count.
        if (x > 0)
        {
            if (m_OpenCounter++ == 0)
            {
                // If the door is still swinging shut from an earlier close, it keeps its old side
                // and plays no open sound.
                if (m_Delay <= 0)
                {
                    // The side is the sign of x: x = -0.6 gives -(-0.6)/0.6 = 1, so the angle is
                    // +90, and positive x gives -90.
                    m_Angle = Angle*(-_direction.normalized.x/x);

                    if (m_CancelCallback != null)
                    {
                        m_CancelCallback();
                        m_CancelCallback = null;
                    }

                    ActionAudioPlayer.PlayActionAudio(m_Source[0], OpenSound.Data, 0, 0);
                }
            }
        }
    }

    public void ShowPeep(Action _hide_callback)
    {
        if (PeepCone)
        {
            PeepCone.SetActive(true);
            DarkZoneRenderer.instance.NeedRefresh = true;
            m_PeepConeTargetScale = m_PeepConeScale;
            PeepCone.transform.localScale = new Vector3(m_PeepConeScale.x, 0.1f, 0.1f);
            m_CancelCallback = _hide_callback;
        }
    }

    public void HidePeep()
    {
        if (PeepCone)
        {
            PeepCone.SetActive(false);
            DarkZoneRenderer.instance.NeedRefresh = true;
            m_PeepConeTargetScale = m_PeepConeScale;
            PeepCone.transform.localScale = m_PeepConeScale;
            m_CancelCallback = null;
        }
    }

    private void OnTriggerEnter(Collider col)
    {
    }

    private void OnTriggerExit(Collider col)
    {
    }

    public void Close()
    {
        if (m_OpenCounter > 0)
        {
            if (--m_OpenCounter == 0)
            {
                // The close sound is delayed by the same CloseDelay, so it plays when the door
                // starts to swing shut.
                m_Delay = CloseDelay;

                ActionAudioPlayer.PlayActionAudio(m_Source[1], CloseSound.Data, m_Delay, 0);
            }
        }
    }

    public void Arrest()
    {
        // Drops every holder at once and starts the close delay, with no close sound.
        if (m_OpenCounter != 0)
        {
            m_OpenCounter = 0;
            m_Delay = CloseDelay;
        }

        Settlers = 0;
        FullAccess = false;
    }

    public bool IsOpened()
    {
        return m_OpenCounter > 0;
    }
}
