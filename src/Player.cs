/*
 * Drives the player character: clicks become NavMeshAgent walks, context actions, NPC talks and
 * item theft, and the class also tracks which apartment the player is in through trigger volumes.
 * Each action runs in two phases: a walk whose arrival callback Update fires, then a countdown
 * after which Update runs the action's finish callback, while CancelAction drops both phases and
 * fires the multicast cancel handlers. A counted movement lock hides the click layer mask while
 * dialogues or blocking actions run. Dialogues pause game time and keep the player and NPC
 * animating on unscaled time. The nested PlayerActionCallback subclasses check availability, hand
 * their effect to ApplyAction and check again when the action finishes.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Yarn.Unity;
using Yarn.Unity.Example;
using UnityEngine.UI;
using Spine.Unity;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

/// <summary>
/// A singleton component that registers itself with SaveLoadManager in Awake and writes its state
/// into the shared save queue through the explicit SaveLoadHandler members.
/// </summary>
public class Player : BehaviourSingleton<Player>, SaveLoadHandler
{
    /// <summary>
    /// Update casts the current value to int for the Animator's "state" parameter, so the
    /// declaration order fixes the number each state sends; inserting or reordering members changes
    /// which animator state every later member selects.
    /// </summary>
    public enum ActivityState
    {
        IdleOrWalk,
        SpyPeep,
        Search,
        KnockKnock,
        Beating,
        Killing,
        Poisoning,
        InstallingCamera,
        Seat,
        KillingDart,
        KillingKnife,
        DeathBomb,
        DoorOpen
    }

    public Sprite   Avatar;
    /// <summary>
    /// When true, Move keeps the player's current z and takes only x and y from the clicked point.
    /// </summary>
    public bool     FixedZ = false;
    /// <summary>
    /// Optional screen-space marker: LateUpdate moves it to the last ground hit and MouseClick
    /// fires its "show" trigger; every use is null-guarded.
    /// </summary>
    public Transform Pointer;
    /// <summary>
    /// Camera target while a dialogue runs; SetupDialogue's completion hands the camera back with a
    /// parameterless SetTarget.
    /// </summary>
    public Transform Anchor;

    /// <summary>
    /// Layers that click raycasts can hit; LockMovement sets it to 0 so clicks hit nothing, and the
    /// last UnlockMovement restores the saved value.
    /// </summary>
    public LayerMask Mask;
    /// <summary>
    /// IsBlocked tests equality against a single layer's bit, so a UI element blocks clicks only
    /// when this mask is exactly that one bit, e.g. layer 5 matches a mask value of 32.
    /// </summary>
    public LayerMask BlockingMask;

    /// <summary>
    /// MouseClick resets the agent to this speed on every click before deciding whether to run.
    /// </summary>
    public float NormalSpeed = 2.0f;
    public float RunSpeed = 4.0f;

    /// <summary>
    /// Compared with a squared distance, so 1.0 means the new destination must be within 1 unit of
    /// the old one for a run, and 4.0 would mean 2 units.
    /// </summary>
    public float RunSpeedEpsilon = 1.0f;

    /// <summary>
    /// While this toggle is on, clicking an object with an ActionsList opens no action menu and
    /// Interact falls through to TalkToNpc.
    /// </summary>
    public Toggle Pause;

    public ActionAudioSettings TalkToNpcSound;

    
    public string AchievementThief;
    public string AchievementDeadMan;

    /// <summary>
    /// Number of Apartment trigger volumes the player currently overlaps; 0 means outside every
    /// apartment, which CloseDoor and OnCollisionStay test.
    /// </summary>
    int     m_Rooms         = 0;
    /// <summary>
    /// Seconds left before Update runs m_ActionCallback; it counts down only while that callback is
    /// set and the agent is enabled.
    /// </summary>
    float   m_Duration      = 0;

    NavMeshAgent    m_NavAgent;

    Animator        m_Animator;
    Animator        m_PointerAnim;
    SkeletonAnimation   m_Skeleton;

    /// <summary>
    /// Runs once when the agent reaches its destination; Update clears it after calling it, and
    /// ResetPath and CancelAction drop it unrun.
    /// </summary>
    Action          m_NavFinishCallback;
    /// <summary>
    /// Set on arrival by Action's arrival closure and run by InvokeAction once m_Duration reaches
    /// zero.
    /// </summary>
    Action          m_ActionCallback;
    /// <summary>
    /// Multicast cancel handlers; CancelAction invokes all of them and clears the list, and
    /// ApplyAction's finish removes its own handler first.
    /// </summary>
    event Action    m_CancelCallback;

    /// <summary>
    /// Apartment of the most recently entered Apartment trigger; cleared when the last overlapping
    /// trigger is exited.
    /// </summary>
    Apartment       m_Apartment;

    bool            m_Guilty         = false;

    /// <summary>
    /// Items taken as theft during the current visit, each held once; cleared on leaving the
    /// apartment and when a penalty fires.
    /// </summary>
    Inventory<InventoryItemBase> m_StealedItems = new Inventory<InventoryItemBase>();

    // Serialized variables
    public int GlobalPenalties { get; private set; }
    /// <summary>
    /// Raised together with GlobalPenalties when the steal limit trips; the "nopenalties" dialogue
    /// command zeroes only this one.
    /// </summary>
    public int Penalties { get; private set; }
    /// <summary>
    /// Recomputed whenever a door is clicked: true when that door belongs to the current apartment,
    /// which the door actions test to decide availability.
    /// </summary>
    public bool InApartment { get; private set; }

    // Transient
    ActivityState   m_ActivityState = ActivityState.IdleOrWalk;

    Vector3         m_MouseDownPosition;
    Vector3         m_HitPosition;
    /// <summary>
    /// Both counters rise together per new stolen item and are multiplied against StealLimit in
    /// TakeItem; only the daily one is zeroed at each day start.
    /// </summary>
    int             m_GlobalStealedItems;
    int             m_DailyStealedItems;
    
    /// <summary>
    /// Update modes saved by TimePause and restored when TimeUnpause's ramp finishes; one slot
    /// each, so a second TimePause before the unpause overwrites the saved modes.
    /// </summary>
    AnimatorUpdateMode m_NpcUpdateModeTmp;
    AnimatorUpdateMode m_PlayerUpdateModeTmp;

    /// <summary>
    /// Target of the last action that got a valid destination; TakeItem reads its SearchableProps,
    /// and CancelAction clears it.
    /// </summary>
    Transform       m_LastTarget;
    /// <summary>
    /// True until the theft warning box is confirmed; saved so the warning appears once per save.
    /// </summary>
    bool            m_FirstSteal = true;

    /// <summary>
    /// The enqueue order here must match the dequeue order in OnLoad exactly, since the queue is
    /// shared and read positionally; the two inventories append their own entries last.
    /// </summary>
    void SaveLoadHandler.OnSave(Queue<object> data)
    {
        data.Enqueue(transform.position);

        data.Enqueue(GlobalPenalties);
        data.Enqueue(Penalties);

        data.Enqueue(m_FirstSteal);
        data.Enqueue(m_DailyStealedItems);
        data.Enqueue(m_GlobalStealedItems);

        m_StealedItems.OnSave(data);
        inventory.OnSave(data);
    }

    void SaveLoadHandler.OnLoad(Queue<object> data)
    {
        // Warp moves the agent and its internal simulation position together; the agent is fetched
        // directly because m_NavAgent is assigned only in Start.
        GetComponent<NavMeshAgent>().Warp((Vector3) data.Dequeue());

        // Each value is an unboxing cast, so the stored object must be exactly an int or bool; a
        // different boxed type throws InvalidCastException.
        GlobalPenalties = (int) data.Dequeue();
        Penalties = (int) data.Dequeue();

        m_FirstSteal = (bool) data.Dequeue();
        m_DailyStealedItems = (int) data.Dequeue();
        m_GlobalStealedItems = (int) data.Dequeue();

        m_StealedItems.OnLoad(data);
        inventory.OnLoad(data);
    }

    string SaveLoadHandler.HandlerID()
    {
        return SaveLoadManager.GetUID(gameObject);
    }

    /// <summary>
    /// Get player current apartment
    /// </summary>
    public Apartment CurrentApartment
    {
        get { return m_Apartment; }
    }

    void Awake()
    {
        // Registration happens in Awake, before any Start, so the save manager knows this handler
        // from the first frame.
        SaveLoadManager.Handle(this);
    }

	void Start ()
    {
        // The player inventory is created here, so OnSave and OnLoad rely on Start having run
        // before they touch it.
        inventory = new Inventory<InventoryItemBase>();

        m_NavAgent = this.gameObject.GetComponent<NavMeshAgent>();
        m_NavAgent.enabled = true;

        m_Animator = GetComponentInChildren<Animator>();
        m_Skeleton = GetComponentInChildren<SkeletonAnimation>();

        if (Pointer)
        {
            m_PointerAnim = Pointer.GetComponent<Animator>();
        }

        // Every added item reports GetToInventoryObjectCondition; a money item is additionally
        // removed half a second later and its Nominal credited as blackmail money, so it shows in
        // the inventory only briefly.
        inventory.ItemAddedEvent += (InventoryItemBase item) =>
        {
            if (item is InventoryItemMoney)
            {
                Misc.DelayedAction(this, 0.5f, () =>
                {
                    inventory.Remove(item, false);

                    Funds.instance.AddBlackmailMoney((item as InventoryItemMoney).Nominal);
                });
            }

            QuestManager.instance.InvokeCondition<GetToInventoryObjectCondition>(item);
        };

        ExampleDialogueUI.CommandEvent += OnDialogCommand;

        // Zeroing the daily count makes the daily*global product zero at the start of each day,
        // whatever the global count is.
        TimeManager.instance.DayStartedEvent += (int day) =>
        {
            m_DailyStealedItems = 0;
        };
	}

    public Inventory<InventoryItemBase> inventory { get; private set; }

    /// <summary>
    /// Active interlocutor
    /// </summary>
    public Npc Interlocutor { get; private set; }

    /// <summary>
    /// Call when player take item from Apartment
    /// </summary>
    /// <param name="item">item</param>
    public void TakeItem(InventoryItemBase item)
    {
        // Theft means a priced item taken inside an apartment that is not AlwaysOpen; free items
        // and items outside any apartment are never stolen.
        bool stealed    = IsItemStolen(item);

        // Показать предупреждение о краже предмета 1й раз?
        if (m_FirstSteal && stealed)
        {
            // The first theft attempt only shows the warning and returns without taking the item;
            // the flag clears in the message box callback, so the player must take the item again.
            MessageBox.Show("$9141", () =>
            {
                m_FirstSteal = false;
            });

            return;
        }

        // One unit is removed from the source stack before the item is handed to the player's
        // inventory.
        item.RemCount(1);
        inventory.Add(item);

        if (!stealed) return;

        // Taking the same item again in one visit returns here, so it raises neither counter and
        // cannot trip the limit twice.
        if (!m_StealedItems.Contains(item))
        {
            m_StealedItems.Add(item);
        }
        else return;

        m_GlobalStealedItems++;
        m_DailyStealedItems++;

        // m_LastTarget is the prop the current action walked to; CancelAction clears it and, through
        // Search's cancel callback, closes the props window, so TakeItem runs only while it is set.
        SearchableProps props = m_LastTarget.GetComponent<SearchableProps>();

        // Each searched prop that lost something is recorded once in the apartment's SomethingLost
        // list.
        if (!m_Apartment.SomethingLost.Contains(props))
        {
            m_Apartment.SomethingLost.Add(props);
        }

        // Both counters rise together within a day, so after n new thefts the product is n*n; with
        // StealLimit 10, the third theft gives 9 and passes, the fourth gives 16 and trips the
        // penalty.
        if ((m_DailyStealedItems * m_GlobalStealedItems) > BalanceSingleton<GameSettings>.instance.StealLimit)
        {
            SceneGui.instance.ClosePropsInventory();

            GlobalPenalties++;
            Penalties++;

            m_GlobalStealedItems = 0;
            m_DailyStealedItems = 0;

            // Every item stolen during this visit is taken back out of the player's inventory
            // before the lists are cleared and the police are started on this apartment.
            foreach (InventoryItemBase it in m_StealedItems)
            {
                inventory.Remove(it, false);
            }

            m_StealedItems.Clear();
            m_Apartment.SomethingLost.Clear();

            Police.instance.StartPenaltyPlayer(m_Apartment);
            MusicPlayer.instance.PlayAlarm();
        }
    }

    public bool IsItemStolen(InventoryItemBase item)
    {
        return ((m_Apartment && (!m_Apartment.AlwaysOpen)) && (item.Price > 0));
    }

    /// <summary>
    /// True exactly where IsItemStolen is false whatever the price: outside apartments or inside
    /// AlwaysOpen ones.
    /// </summary>
    public bool CanTakeAll()
    {
        return !(m_Apartment && !m_Apartment.AlwaysOpen);
    }

    /// <summary>
    /// Stops the agent and drops the pending arrival callback, but leaves m_ActionCallback and the
    /// cancel handlers untouched; the enabled check avoids calling ResetPath on a disabled agent.
    /// </summary>
    void ResetPath()
    {
        m_ActivityState     = ActivityState.IdleOrWalk;

        if(m_NavAgent.enabled)
        {
            m_NavAgent.ResetPath();
        }
        
        m_NavFinishCallback = null;
    }

    /// <summary>
    /// Touching a door from inside an apartment grants it permission to open; from outside, the
    /// player is sent to the door's outside waypoint, or stopped when none exists, and the current
    /// action is cancelled.
    /// </summary>
    void OnCollisionStay(Collision _collision)
    {
        GameObject obj = _collision.gameObject;
        
        if(obj.CompareTag("Door"))
        {
            if(m_Rooms > 0)
            {
                obj.GetComponent<Door>().FullPermission = true;
            }
            else
            {
                // The waypoint is found by its exact GameObject name; without a child of that name
                // the player simply stops at the door.
                WayPoint outside = obj.GetComponentsInChildren<WayPoint>().FirstOrDefault((w) => w.name == "outside_way_point");
                Transform way_point = outside ? outside.transform : null;

                if (way_point)
                {
                    m_NavAgent.SetDestination(way_point.position);
                }
                else
                {
                    ResetPath();
                }

                CancelAction();
            }
        }
    }

    void OnTriggerEnter(Collider _collider)
    {
        // Зашел в дверь
        if (_collider.CompareTag("Door"))
        {
            var component = _collider.GetComponent<Door>();

            // A door opens on contact only after permission was granted, and it opens in the
            // direction of the agent's velocity.
            if(component && component.FullPermission)
            {
                component.Open(m_NavAgent.velocity);
            }
        }
        else if(_collider.CompareTag("Apartment"))
        {
            // Nested or overlapping apartment volumes each raise the count, and m_Apartment
            // follows the last one entered.
            if(++m_Rooms > 0)
            {
                m_Apartment = _collider.GetComponentInParent<Apartment>();
            }
        }
        else if (_collider.CompareTag("NPC"))
        {

        }
    }

    void Guilty()
    {
        if(m_Guilty)
        {
            
        }
    }

    /// <summary>
    /// Closing always happens, but permission is withdrawn only when the player is outside every
    /// apartment, so a door stays openable from inside.
    /// </summary>
    void CloseDoor(Door door)
    {
        if (door)
        {
            door.Close();

            if (m_Rooms == 0)
            {
                door.FullPermission = false;
            }
        }
    }

    void OnTriggerExit(Collider _collider)
    {
        if (_collider.CompareTag("Door"))
        {
            CloseDoor(_collider.GetComponentInParent<Door>());
        }
        else if(_collider.CompareTag("Apartment"))
        {
            // Only leaving the last overlapping volume counts as leaving: the door is closed, both
            // access flags are revoked and the visit's stolen list is cleared, while the counters
            // and SomethingLost remain.
            if((--m_Rooms) == 0)
            {
                CloseDoor(_collider.GetComponentInChildren<Door>());

                m_Apartment.FullAccess = false;
                m_Apartment.Access = false;
                m_Apartment = null;

                m_StealedItems.Clear();
            }
        }
    }

    /// <summary>
    /// Ignores trigger colliders, unlike LeftRaycast.
    /// </summary>
    bool RightRaycast(out RaycastHit _hit)
    {
        // Only Mask items
        if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, Mathf.Infinity, Mask.value, QueryTriggerInteraction.Ignore))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the default trigger query setting, so it can return trigger volumes such as apartments,
    /// which Interact consumes without doing anything.
    /// </summary>
    bool LeftRaycast(out RaycastHit _hit)
    {
        // Only Mask items
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, Mathf.Infinity, Mask.value))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Raycasts the UI at the mouse position; Update returns before reading mouse buttons when any
    /// hit UI element sits on the blocking layer.
    /// </summary>
    bool IsBlocked()
    {
        PointerEventData pointer_data = new PointerEventData(EventSystem.current);
        pointer_data.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer_data, results);

        foreach (RaycastResult result in results)
        {
            if ((1 << result.gameObject.layer) == BlockingMask.value)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// NPC waypoints are kept only if they lie within 0.1 of the NavMesh, falling back to all of
    /// them when none does; a named waypoint, searched among inactive children too, replaces that
    /// list; the nearest to the player wins, and with no waypoints the object itself is returned.
    /// </summary>
    Transform NearestWaypoint(Transform _obj, string _waypoint_name = null)
    {
        var result = new List<WayPoint>();

        var ways = _obj.GetComponentsInChildren<WayPoint>().ToList();

        if (_obj.CompareTag("NPC"))
        {
            NavMeshHit hit;

            // E.g. an NPC with waypoints A and B where only A is on the mesh yields A, even when B
            // is closer to the player.
            var valid_points = ways.Where((WayPoint way) => NavMesh.SamplePosition(way.transform.position, out hit, 0.1f, NavMesh.AllAreas)).ToList();

            result = (valid_points.Count > 0) ? valid_points : ways;
        }
        else
        {
            result = ways;
        }

        Func<WayPoint, bool> has_name = (wp) => { return wp.name == _waypoint_name; };

        if (!string.IsNullOrEmpty(_waypoint_name))
        {
            var named = _obj.GetComponentsInChildren<WayPoint>(true).Where(has_name).ToList();

            if (named.Count > 0)
            {
                result = named;
            }
        }

        var best = Misc.GetNearest(result.ToArray(), this.transform.position);

        return best != null ? best.transform : _obj;
    }

    /// <summary>
    /// Faces the NPC, locks the camera and movement, reports BeginDialog, closes the props window
    /// and pauses the NPC before the dialogue starts; SetupDialogue's completion undoes each of
    /// these.
    /// </summary>
    public void StartDialogue(string _id, Npc _npc, Action _complete = null)
    {
        RotateToTarget(_npc.transform);

        m_ActivityState = ActivityState.IdleOrWalk;

        RTSCameraController.instance.SetTarget(Anchor);
        RTSCameraController.instance.LockDrag = true;

        // This lock is balanced by the UnlockMovement in SetupDialogue's completion; it also
        // resets the path and hides the click mask if it is the first lock.
        LockMovement();

        QuestManager.instance.InvokeCondition<TalkNpcCondition>(_npc, TalkNpcCondition.TalkType.BeginDialog);

        SceneGui.instance.ClosePropsInventory();

        _npc.Pause();

        // Only NPC-tagged speakers turn to the player and play the talk sound; other Npc
        // components, such as the one Callphone uses, skip both.
        if(_npc.CompareTag("NPC"))
        {
            _npc.LookAtTarget(this.transform);

            ActionAudioPlayer.PlayActionAudio(_npc, TalkToNpcSound, _npc.Data.AudioTag);
        }

        // The orientation flag is true when the NPC stands to the right of the player.
        DialogueRunner.instance.dialogueUI.SendMessage("SetOrientation", _npc.transform.position.x > this.transform.position.x);
        DialogueRunner.instance.dialogueUI.SendMessage("SetAvatar", _npc.Data.Photo);

        // Only an empty id is replaced with the NPC's default dialogue; null is passed through
        // unchanged.
        if (_id == string.Empty)
        {
            _id = _npc.Data.defaultDialog;
        }

        Interlocutor = _npc;
        // The NPC's command handler is attached only for this dialogue and detached in the
        // completion callback.
        ExampleDialogueUI.CommandEvent += _npc.OnDialogCommand;

        SetupDialogue(_id, _npc, _complete);
    }

    /// <summary>
    /// Switches the NPC and player animations to unscaled time so they keep moving while game time
    /// is paused, then ramps the vignette through Actions.Lerp between 1.0 and 5.0; the game is
    /// paused only when the ramp reports finished.
    /// </summary>
    void TimePause(Npc _npc)
    {
        SkeletonAnimation npc_skeleton = _npc.GetComponentInChildren<SkeletonAnimation>();

        if (npc_skeleton != null)
        {
            npc_skeleton.UnscaledTime = true;
        }

        Animator npc_animator = _npc.GetComponentInChildren<Animator>();

        if (npc_animator != null)
        {
            m_NpcUpdateModeTmp = npc_animator.updateMode;
            npc_animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }

        GetComponentInChildren<SkeletonAnimation>().UnscaledTime = true;

        m_PlayerUpdateModeTmp = m_Animator.updateMode;
        m_Animator.updateMode = AnimatorUpdateMode.UnscaledTime;

        VignetteAndChromaticAberration vig = Camera.main.GetComponent<VignetteAndChromaticAberration>();

        StartCoroutine(Actions.Lerp(1.0f, 5.0f, 0.5f, (t, finished) =>
        {
            if (vig != null)
            {
                vig.intensity = t;
                // Chromatic aberration follows at three times the intensity, e.g. 15 at intensity
                // 5.
                vig.chromaticAberration = t * 3.0f;
            }
            
            if (finished)
            {
                TimeManager.instance.Pause(true);
            }
        }));
    }

    /// <summary>
    /// Runs the ramp from 5.0 back to 1.0; game time resumes and the saved update modes are
    /// restored only when the ramp finishes, so the animations stay unscaled until then.
    /// </summary>
    void TimeUnpause(Npc _npc)
    {
        SkeletonAnimation npc_skeleton = _npc.GetComponentInChildren<SkeletonAnimation>();
        Animator npc_animator = _npc.GetComponentInChildren<Animator>();

        VignetteAndChromaticAberration vig = Camera.main.GetComponent<VignetteAndChromaticAberration>();

        StartCoroutine(Actions.Lerp(5.0f, 1.0f, 0.5f, (t, finished) =>
        {
            if (vig != null)
            {
                vig.intensity = t;
                vig.chromaticAberration = t * 3.0f;
            }
            
            if (finished)
            {
                TimeManager.instance.Pause(false);

                if (npc_skeleton != null)
                {
                    npc_skeleton.UnscaledTime = false;
                }

                if (npc_animator != null)
                {
                    npc_animator.updateMode = m_NpcUpdateModeTmp;
                }

                GetComponentInChildren<SkeletonAnimation>().UnscaledTime = false;
                m_Animator.updateMode = m_PlayerUpdateModeTmp;
            }
        }));
    }

    /// <summary>
    /// The completion callback unwinds in a fixed order: time, NPC, interlocutor, command handler,
    /// state, EndDialog condition, camera, movement lock, and the caller's callback last.
    /// </summary>
    void SetupDialogue(string _id, Npc _npc, Action _complete = null)
    {
        TimePause(_npc);

        DialogueRunner.instance.StartDialogue(_id, () =>
        {
            TimeUnpause(_npc);

            _npc.Resume();

            Interlocutor = null;
            ExampleDialogueUI.CommandEvent -= _npc.OnDialogCommand;

            m_ActivityState = ActivityState.IdleOrWalk;

            QuestManager.instance.InvokeCondition<TalkNpcCondition>(_npc, TalkNpcCondition.TalkType.EndDialog);

            RTSCameraController.instance.LockDrag = false;
            RTSCameraController.instance.SetTarget();

            UnlockMovement();

            if (_complete != null)
            {
                _complete();
            }
        });
    }

    /// <summary>
    /// Returns true when the click was consumed; false lets MouseClick treat it as a walk to the
    /// hit point.
    /// </summary>
    bool Interact(RaycastHit _hit)
    {
        ActionsList actions = _hit.transform.GetComponent<ActionsList>();

        // Apartment volumes and apartment labels swallow the click without any action.
        if (_hit.transform.CompareTag("Apartment"))
        {
            return true;
        }

        if (_hit.transform.GetComponent<ApartmentLabel>() != null)
        {
            return true;
        }

        if (actions && !Pause.isOn)
        {
            var list = new List<PlayerAction>();

            foreach (PlayerAction action in actions.Actions)
            {
                if (ActionAvalible(action))
                {
                    list.Add(action);
                }
            }

            // InApartment is computed before the menu opens so that the door callbacks' Available
            // checks see whether this door belongs to the current apartment.
            if (_hit.transform.CompareTag("Door"))
            {
                var door = _hit.transform.GetComponent<Door>();

                InApartment = m_Apartment && m_Apartment.IsChildrenDoor(door);
            }

            // The menu is shown even when filtering left no actions.
            PlayerActionsUI.instance.Show(list.ToArray(), _hit, this);
        }
        else if (TalkToNpc(_hit.transform))
        {
            
        }
        else
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// An action needs a callback; if it names an item it is listed only when the player holds that
    /// item or the action is flagged IsVisible.
    /// </summary>
    bool ActionAvalible(PlayerAction _action)
    {
        return (_action.Callback != null) &&
               ((_action.Item == null) || (inventory.Find(_action.Item.name) || _action.IsVisible));
    }

    public void Present(Npc npc, InventoryItemBase item)
    {
        
    }

	/// <summary>
	/// Every frame the animator gets the state and velocity; with the agent enabled, the action
	/// countdown runs first, otherwise off-mesh links are completed or the arrival callback fires;
	/// mouse input is read last unless the UI blocks it.
	/// </summary>
	void Update ()
    {
        m_Animator.SetInteger("state", (int)m_ActivityState);

        // With the agent disabled, nothing below runs, including click handling.
        if (m_NavAgent.isActiveAndEnabled)
        {
            m_Animator.SetFloat("speed", m_NavAgent.velocity.magnitude);
            m_Animator.SetFloat("z_normal", m_NavAgent.velocity.normalized.z);

            if (m_ActionCallback != null)
            {
                // E.g. a Duration of 2 counts down over about two seconds of frames; with 0 the
                // finish part runs on the first frame after arrival.
                if (m_Duration > 0)
                {
                    m_Duration -= Time.deltaTime;
                }
                else
                {
                    InvokeAction();
                }
            }
            else if (m_NavAgent.isOnOffMeshLink)
            {
                // Off-mesh links are crossed by teleporting to the link's end instead of letting
                // the agent traverse them.
                transform.position = m_NavAgent.currentOffMeshLinkData.endPos;
                m_NavAgent.CompleteOffMeshLink();
            }
            else
            {
                // pathPending is tested first because remainingDistance is not valid while a path
                // is still being computed.
                if (m_NavAgent.pathPending || m_NavAgent.remainingDistance > m_NavAgent.stoppingDistance)
                {
                    Flip(m_NavAgent.velocity.x);
                }
                else
                {
                    if (m_NavFinishCallback != null)
                    {
                        m_NavFinishCallback();
                        m_NavFinishCallback = null;
                    }
                }
            }

            if (IsBlocked())
            {
                return;
            }

            // A press hides the action menu and records the position; a release counts as a click
            // only if the mouse moved less than the EventSystem drag threshold, so camera drags do
            // not move the player.
            if (Input.GetMouseButtonDown(0))
            {
                // Hide ActionsUI when player starts drag screen
                PlayerActionsUI.instance.Hide();

                m_MouseDownPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (Vector3.Distance(m_MouseDownPosition, Input.mousePosition) < EventSystem.current.pixelDragThreshold)
                {
                    MouseClick();
                }
            }
        }
	}

    void LateUpdate()
    {
        if (Pointer)
        {
            // The world hit point is converted to screen space on every LateUpdate, after all
            // Update calls.
            Pointer.position = Camera.main.WorldToScreenPoint(m_HitPosition);
        }
    }

    /// <summary>
    /// A click on a Mask collider either interacts or walks; a walk cancels the current action and
    /// runs only when the player is already moving and the new point is near the old destination.
    /// </summary>
    void MouseClick()
    {
        RaycastHit hit;

        if (LeftRaycast(out hit))
        {
            m_NavAgent.speed = NormalSpeed;

            if (Interact(hit))
            {
            }
            else
            {
                if (Pointer)
                {
                    m_PointerAnim.SetTrigger("show");
                }

                m_HitPosition = hit.point;

                CancelAction();

                // The old destination must be read before Move replaces it.
                Vector3 old_dest = m_NavAgent.destination;

                Move(hit.point);

                // if walk
                if (m_NavAgent.velocity.sqrMagnitude > 0.0f)
                {
                    // If near
                    if ((old_dest - m_NavAgent.destination).sqrMagnitude < RunSpeedEpsilon)
                    {
                        // E.g. old destination (0,0,0) and new (0.5,0,0.5): squared distance 0.5
                        // is below 1.0, so the player runs; the velocity test still sees the
                        // motion from before this click, so a click from standstill walks.
                        m_NavAgent.speed = RunSpeed;
                    }
                }
            }
        }
    }

    bool Move(Vector3 _point)
    {
        return SetDestination(new Vector3(_point.x, _point.y, FixedZ ? this.transform.position.z : _point.z));
    }

    /// <summary>
    /// Uses the player's own transform as target, so NearestWaypoint searches the player's children
    /// and otherwise returns the player's own position.
    /// </summary>
    public void ApplyAction(PlayerAction _action)
    {
        ApplyAction(this.transform, _action);
    }

    /// <summary>
    /// Wraps one PlayerAction in three closures: start re-checks availability on arrival and
    /// reports Started or Cancelled, cancel releases the lock, and finish releases the lock, runs
    /// the caller's callback and reports Finished.
    /// </summary>
    public void ApplyAction(Transform _target, PlayerAction _action, Action _callback = null, Action _cancel_callback = null)
    {
        Action start_callback = () =>
        {
            if (_action.Callback != null)
            {
                // A failed check here only reports Cancelled; the action itself keeps running
                // until its finish or a cancel.
                if (_action.Callback.Available(this, _target, _action))
                {
                    _action.Callback.StateCallback(PlayerActionCallback.State.Started);
                }
                else
                {
                    _action.Callback.StateCallback(PlayerActionCallback.State.Cancelled);
                }
            }
        };

        Action cancelCallback = () =>
        {
            if (_action.BlockClicks) UnlockMovement();

            if (_action.Callback != null)
                _action.Callback.StateCallback(PlayerActionCallback.State.Cancelled);
        };

        Action finishCallback = () =>
        {
            if (_action.BlockClicks) UnlockMovement();

            // On a normal finish the cancel handler is removed so a later CancelAction (also the
            // one of a callback that finds the action unavailable) does not unlock a second time.
            m_CancelCallback -= cancelCallback;

            if (_callback != null)
                _callback();

            if (_action.Callback != null)
                _action.Callback.StateCallback(PlayerActionCallback.State.Finished);
        };

        // Locking must precede Action: the first lock calls ResetPath, which would otherwise wipe
        // the arrival callback Action is about to set.
        if (_action.BlockClicks) LockMovement();

        // A destination that fails schedules nothing, so the action is cancelled at once and its
        // lock released; else no click could ever release it.
        if (!Action
            (_target,
             _action.Action,
             _action.State,
             _action.Duration,
             _action.Loop,
             _action.Audio,
             _action.CompleteAudio,
             start_callback,
             finishCallback,
             _action.Waypoint))
        {
            cancelCallback();
            return;
        }

        // Set after Action because Action's SetDestination calls CancelAction, which clears the
        // flag.
        m_Guilty = _action.Guilty;

        // The handlers are attached after Action because its SetDestination calls CancelAction,
        // which fires and clears the previous action's handlers; attached earlier they would run
        // at once. Adding a null _cancel_callback leaves the event unchanged.
        m_CancelCallback += _cancel_callback;
        m_CancelCallback += cancelCallback;
    }

    /// <summary>
    /// Walks to the target, then on arrival switches to the _action state, plays audio and runs the
    /// start callback; after _duration seconds Update invokes the finish part, which sets _state.
    /// If the destination fails, nothing is scheduled and it returns false.
    /// </summary>
    bool Action
     (Transform _target,
      ActivityState _action,
      ActivityState _state            = ActivityState.IdleOrWalk,
      float _duration                 = 0,
      bool _loop                      = true,
      ActionAudioSettings _clip       = null,
      ActionAudioSettings _complete_clip = null,
      Action _start_callback              = null,
      Action _finish_callback             = null,
      GameObject _waypoint               = null)
    {
        if (SetDestination(_target, _waypoint))
        {
            // Recorded only when a destination was accepted, since CancelAction inside
            // SetDestination has just cleared it.
            m_LastTarget = _target;

            m_NavFinishCallback = () =>
            {
                m_ActivityState = _action;

                RotateToTarget(_target);

                SceneGui.instance.AccelerationOff();

                // The countdown and the loop flag are set on arrival, not at the start of the
                // walk; CancelAction puts the loop back to true.
                m_Duration = _duration;
                GetComponentInChildren<SkeletonAnimation>().loop = _loop;

                ActionAudioPlayer.PlayActionAudio(this, _clip);

                if (_start_callback != null) _start_callback();

                // The finish part is assigned last, inside the arrival closure, so Update's
                // countdown cannot start before the player arrives.
                m_ActionCallback = () =>
                {
                    m_ActivityState = _state;

                    ActionAudioPlayer.PlayActionAudio(this, _complete_clip);
                    if (_finish_callback != null) _finish_callback();
                };
            };

            return true;
        }

        return false;
    }

    /// <summary>
    /// A null target returns true without touching the agent or calling CancelAction, so the
    /// arrival callback fires whenever the agent's current path ends.
    /// </summary>
    bool SetDestination(Transform _transform, GameObject _waypoint)
    {
        if(_transform == null)
        {
            return true;
        }

        // NavMesh point
        var t = NearestWaypoint(_transform, (_waypoint != null ? _waypoint.name : null));
        return SetDestination(t.position);
    }

    bool SetDestination(Vector3 _point)
    {
        // A rejected destination logs and returns false before CancelAction, leaving the running
        // action intact.
        if (m_NavAgent.SetDestination(_point) == false)
        {
            Debug.LogError("SetDestination FAILED! Player has wrong destination!");

            return false;
        }

        // Accepting a new destination cancels the previous action, which is why Action assigns its
        // callbacks only after this call.
        CancelAction();

        return true;
    }

    void InvokeAction()
    {
        // The field is cleared after the call, so anything the callback assigns to it is lost;
        // chained actions survive because they set it only on a later arrival.
        if (m_ActionCallback != null)
        {
            m_ActionCallback();
            m_ActionCallback = null;
        }
    }

    /// <summary>
    /// Fires and clears the cancel handlers, then resets every action field and stops the action
    /// audio; the agent is not stopped, so the player keeps walking to the current destination.
    /// </summary>
    void CancelAction()
    {
        if (m_CancelCallback != null)
        {
            m_CancelCallback();
            m_CancelCallback = null;
        }

        m_NavFinishCallback = null;

        GetComponentInChildren<SkeletonAnimation>().loop = true;

        m_Duration = 0;
        m_ActionCallback = null;
        m_ActivityState = ActivityState.IdleOrWalk;

        m_Guilty = false;

        m_LastTarget = null;

        ActionAudioPlayer.StopActionAudio(this);
    }

    void Flip(float direction)
    {
        // Directions below 0.1 in magnitude leave the facing unchanged.
        if (Mathf.Abs(direction) < 0.1f)
        {
            return;
        }

        Vector3 scale = m_Skeleton.transform.localScale;
        // E.g. a direction of 2 gives scale.x = -|x| and a direction of -2 gives +|x|.
        scale.x = -Mathf.Abs(scale.x) * Mathf.Sign(direction);
        m_Skeleton.transform.localScale = scale;
    }

    public void RotateToTarget(Transform _target)
    {
        if(_target == null)
        {
            return;
        }

        // A WayPoint target is swapped for its parent so the player faces the object rather than
        // the standing spot.
        if (_target.CompareTag("WayPoint"))
        {
            _target = _target.parent;
        }
        
        Flip(_target.position.x - this.transform.position.x);
    }

    /// <summary>
    /// Is player can't move/ (click)
    /// </summary>
    public bool IsLocked
    {
        // A counter-backed flag: each LockMovement must be paired with one UnlockMovement, and an
        // extra unlock logs an error and clamps the count to 0.
        get { return m_MovementLocksCount > 0; }
        private set
        {
            if (value)
            {
                m_MovementLocksCount += 1;
            }
            else
            {
                m_MovementLocksCount -= 1;
            }

            if (m_MovementLocksCount < 0)
            {
                Debug.LogError("movement locks error");
                m_MovementLocksCount = 0;
            }
        }
    }

    int m_MovementLocksCount     = 0;
    int m_MaskTmp;

    /// <summary>
    /// Only the first lock stops the path and saves and zeroes the mask; nested locks just count,
    /// so m_MaskTmp keeps the mask from before any lock.
    /// </summary>
    public void LockMovement()
    {
        if (IsLocked == false)
        {
            ResetPath();

            // Hide click mask
            m_MaskTmp  = Mask.value;
            Mask.value = 0;
        }

        IsLocked = true;
    }

    /// <summary>
    /// E.g. lock, lock, unlock leaves the mask at 0; the second unlock brings the count to 0 and
    /// restores the saved mask.
    /// </summary>
    public void UnlockMovement()
    {
        IsLocked = false;

        // Ok, player can click
        if (IsLocked == false)
            Mask.value = m_MaskTmp;
    }

    /// <summary>
    /// Freezes the Spine and Animator playback, disables this component so Update and LateUpdate
    /// stop, then reports the death to the end game controller.
    /// </summary>
    public void Dead()
    {
        GetComponentInChildren<AnimationProxy>().enabled = false;
        GetComponentInChildren<Animator>().speed = 0.0f;
        
        GetComponentInChildren<SkeletonAnimation>().timeScale = 0;

        enabled = false;

        EndGameController.instance.Death();
    }

    public void Fight()
    {
        // Charges the HealthCost from the game balance settings through Funds.
        Funds.instance.FightPenalty(BalanceSingleton<GameSettings>.instance.HealthCost);
    }

    public void Trash()
    {
        
    }

    /// <summary>
    /// Returns true for any NPC-tagged target, even one that is unavailable; an unavailable NPC
    /// only shows a thought with the player's avatar, while an available one is paused, walked to,
    /// and resumed right before the dialogue starts.
    /// </summary>
    public bool TalkToNpc(Transform _target)
    {
        // NavMesh point
        Transform t = NearestWaypoint(_target);

        if (_target.CompareTag("NPC"))
        {
            var npc = _target.GetComponent<Npc>();

            npc.ThoughtAbout(Avatar, !npc.IsAvailable());

            if (npc.IsAvailable())
            {
                npc.Pause();

                Action(_target, ActivityState.IdleOrWalk, ActivityState.IdleOrWalk, _finish_callback: () =>
                {
                    npc.Resume();

                    // Clearing the handlers keeps a later cancel from resuming the NPC during the
                    // dialogue.
                    m_CancelCallback = null;

                    StartDialogue(npc.DialogId, npc);
                });

                m_Guilty = false;

                // Attached after Action for the same reason as in ApplyAction, so an interrupted
                // walk resumes the NPC.
                m_CancelCallback += () => 
                {
                    npc.Resume();
                };
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing for a null or full-access apartment or one the player is not in; otherwise the
    /// player is escorted to its outside waypoint with the police escort action.
    /// </summary>
    public void MoveFromApartment(Apartment apartment)
    {
        // Nothing to do ?
        if (apartment == null || apartment.FullAccess)
        {
            return;
        }

        if (apartment.Equals(CurrentApartment))
        {
            var way_point = CurrentApartment.GetComponentsInChildren<WayPoint>().FirstOrDefault((w) => w.name == "outside_way_point");

            if (way_point)
            {
                ApplyAction(way_point.transform, Police.instance.PlayerEscortAction);
            }
        }
    }

    /// <summary>
    /// Handles dialogue commands; unknown commands, and known ones without the required first
    /// argument, are ignored.
    /// </summary>
    void OnDialogCommand(string command, string[] args)
    {
        if (command.Equals("give_item") && (args.Length >= 1))
        {
            string id = args[0];

            // give_item takes its id from the player's inventory and reports the quest condition
            // before one unit is removed.
            var item = inventory.Find(id);

            if (item == null)
            {
                Debug.LogError(string.Format("item {0} not found in player inventory", id));
            }
            else
            {
                QuestManager.instance.InvokeCondition<GiveFromInventoryObjectCondition>(item);

                inventory.Remove(item, 1, false);
            }
        }
        else if (command.Equals("get_item") && (args.Length >= 1))
        {
            string id = args[0];

            // get_item resolves the id among all item definitions, not the player's inventory,
            // then opens the inventory window and pulses the new item's view, matched by item
            // name.
            var item = InventoryItemBase.FindItem(id);

            if (item == null)
            {
                Debug.LogError(string.Format("get_item: item {0} not found", id));
            }
            else
            {
                inventory.Add(item);

                var window = InventoryWindow.instance;

                window.InventoryToggle.isOn = true;
                window.CurrentPropsWindow = null;

                var view = window.InventoryItems.FirstOrDefault((InventoryItemView it) => { return it.item.name.Equals(item.name); });

                window.GetComponent<MoveableScrollRect>().CenterOnItem(view);

                view.PulseImage(() =>
                {

                    view.m_SelectButton.isOn = true;
                });

                QuestManager.instance.InvokeCondition<TakeObjectCondition>(item);
            }
        }
        else if (command.Equals("money") && (args.Length >= 1))
        {
            int value = 0;

            // Non-integer text such as "ten" logs and adds nothing; negative values like "-50"
            // parse and are passed on as they are.
            if (int.TryParse(args[0], out value) == false)
            {
                Debug.LogError(string.Format("bad money value: {0}", args[0]));
            }
            else
            {
                Funds.instance.AddDialogueMoney(value);
            }
        }
        else if (command.Equals("state_points") && (args.Length >= 1))
        {
            int value = 0;

            if (int.TryParse(args[0], out value) == false)
            {
                Debug.LogError(string.Format("bad state_points value: {0}", args[0]));
            }
            else
            {
                Funds.instance.AddDialogueSP(value);
            }
        }
        else if (command.Equals("nopenalties"))
        {
            Penalties = 0;
        }
    }

    /// <summary>
    /// Base of every context action: TryRun stores the state callback, checks Available, and then
    /// either runs the subclass or reports Cancelled.
    /// </summary>
    public abstract class PlayerActionCallback
    {
        public enum State
        {
            Started,
            Finished,
            Cancelled,
        }

        Action<State> _StateCallback;

        public Action<State> StateCallback
        {
            get { return _StateCallback;  }
            // A null callback is replaced by a no-op so StateCallback can be invoked without
            // checks.
            private set { _StateCallback = (value == null) ? (_) => { } : value; } 
        }

        protected abstract void Run(Player _player, Transform _target, PlayerAction _action);

        public void TryRun(Player _player, Transform _target, PlayerAction _action, Action<State> _state_callback = null)
        {
            StateCallback = _state_callback;

            if (Available(_player, _target, _action))
            {
                Run(_player, _target, _action);
            }
            else
            {
                StateCallback(State.Cancelled);
            }
        }

        /// <summary>
        /// Subclasses check again when the action finishes, since the target's state can change
        /// while the player walks and waits; on failure CancelAction runs instead of the effect.
        /// </summary>
        protected void TryApplyAction(Player _player, Transform _target, PlayerAction _action, Action _do_action)
        {
            if (Available(_player, _target, _action))
            {
                _do_action();
            }
            else
            {
                _player.CancelAction();
            }
        }

        public abstract bool Available(Player _player, Transform _target, PlayerAction _action);
    }

    /// <summary>
    /// Open the door and go through
    /// </summary>
    public class UnlockDoor : PlayerActionCallback
    {
        /// <summary>
        /// Offered for a door with no permission yet, closed both logically and visually, of a
        /// non-empty apartment, when the player is not inside.
        /// </summary>
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            if (_target.CompareTag("Door"))
            {
                var door = _target.GetComponent<Door>();

                Apartment apart = door.GetComponentInParent<Apartment>();
                if (!door.FullPermission 
                    && !door.IsOpened() 
                    && !door.IsVisualOpened() 
                    && !_player.InApartment 
                    && !apart.IsEmpty()
                )
                {
                    return true;
                }
            }

            return false;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            Door door = _target.GetComponent<Door>();

            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    if (door)
                    {
                        // The door is given permission and opened toward the player, the apartment
                        // gets Access and tracks the player, and that tracking is cleared when the
                        // dark zone reappears after CloseDelay.
                        door.FullPermission = true;
                        door.Open(_player.transform);
                        door.Close();

                        var apartment = door.transform.parent.gameObject.GetComponent<Apartment>();
                        apartment.Access = true;
                        apartment.Target = _player.transform;

                        door.DarkZone.DelayedShow(door.CloseDelay, () => 
                        {
                            apartment.Target = null;
                        });
                    }
                });
            });
        }
    }

    /// <summary>
    /// Find roomer and bit his door
    /// </summary>
    public class KnockKnockDoor : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            if (_target.CompareTag("Door"))
            {
                var door = _target.GetComponent<Door>();
                Apartment apart = door.GetComponentInParent<Apartment>();

                // Offered for a closed door of a rented apartment when the player is outside; the
                // knock takes effect only if the door has settlers.
                if (!door.IsOpened() && apart.rented && !door.IsVisualOpened() && !_player.InApartment)
                {
                    return true;
                }
            }

            return false;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            Door door = _target.GetComponent<Door>();

            _player.ApplyAction(_target, _action, () => 
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    if (door && (door.Settlers > 0))
                    {
                        door.KnockKnock = true;
                    }
                });
            });
        }
    }

    /// <summary>
    /// Watch behind door
    /// </summary>
    public class PeepDoor : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            if (_target.CompareTag("Door"))
            {
                Door door = _target.GetComponent<Door>();

                // Needs an active dark zone and a hidden peep cone, so a door already being peeped
                // is not offered again.
                if (door && !door.IsOpened() 
                    && ((door.DarkZone != null) && door.DarkZone.isActiveAndEnabled) 
                    && !door.PeepCone.activeSelf
                    && !door.IsVisualOpened()
                    && !_player.InApartment
                    )
                {
                    return true;
                }
            }

            return false;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            Door door = _target.GetComponent<Door>();

            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    // When the peep ends, the action is cancelled, which runs the cancel handler
                    // that hides the peep; a new click hides it the same way.
                    door.ShowPeep(() =>
                    {
                        _player.CancelAction();
                    });
                });
            }, 
            () => 
            {
                door.HidePeep();
            });
        }
    }

    /// <summary>
    /// Search destructive object
    /// </summary>
    public class Search : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            SearchableProps search = _target.GetComponent<SearchableProps>();

            // Only props that are not broken can be searched; Repair takes the broken ones.
            return search && (!search.Broke);
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            var search = _target.GetComponent<SearchableProps>();

            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    search.Search();
                });
            }, () => SceneGui.instance.ClosePropsInventory());
        }
    }

    /// <summary>
    /// Repair destructive object, e.g. Table, Chair
    /// </summary>
    public class Repair : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            SearchableProps search = _target.GetComponent<SearchableProps>();

            if (search && search.Broke)
            {
                return true;
            }
            return false;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            var search = _target.GetComponent<SearchableProps>();

            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    // One unit of the repair item is used: the count drops if more than one is
                    // held, otherwise the item is removed.
                    InventoryItemBase item = _player.inventory.Find(_action.Item.name);

                    if (item != null)
                    {
                        if (item.count > 1)
                        {
                            item.count -= 1;
                        }
                        else
                        {
                            _player.inventory.Remove(item, false);
                        }

                        search.Repair();

                        // Notify Owners
                        var roomers = _player.m_Apartment.roomers.Where((n) => n.CurrentAction == n.apartment);

                        // Roomers whose CurrentAction equals their apartment are sent to the
                        // repaired-prop action at the nearest valid waypoint, or at the prop
                        // itself when none is valid; the lookup uses the player's current
                        // apartment.
                        var repair_points = search.transform.GetComponentsInChildren<WayPoint>();

                        foreach (Npc roomer in roomers)
                        {
                            var repair_point = Misc.GetNearestValid(repair_points, roomer.transform.position, roomer);

                            roomer.ApplyAction(BalanceSingleton<GameSettings>.instance.m_RepairedAction, (repair_point == null) ? search.transform : repair_point.transform);
                        }
                    }
                });
            });
        }
    }

    /// <summary>
    /// Open worktable in player apartment
    /// </summary>
    public class OpenWorktable : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            return true;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    SceneGui.instance.ShowWorktable();
                });
            });
        }
    }

    public class InstallCamera : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            if (_action.Item == null)
                return false;

            InventoryItemBase item = _player.inventory.Find(_action.Item.name);

            var camera = _target.GetComponent<CameraDeviceController>();

            // Needs a held camera-type spy device whose Level differs from the installed one, so
            // the same level cannot be installed twice.
            if (camera && item != null && (item is InventoryItemSpyDevice))
            {
                InventoryItemSpyDevice device = (item as InventoryItemSpyDevice);

                if (device.Type == InventoryItemSpyDevice.DeviceType.Camera && device.Level != camera.CurrentLevel())
                {
                    return true;
                }
            }

            return false;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            var camera = _target.GetComponent<CameraDeviceController>();

            // The device is resolved before the walk starts and used when the action completes.
            var device = _player.inventory.Find(_action.Item.name) as InventoryItemSpyDevice;

            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    Apartment apartment = camera.GetComponentInParent<Apartment>();

                    // In a non-AlwaysOpen apartment with bound NPCs nothing is installed and only
                    // the apartment's full access is withdrawn.
                    if ((apartment != null) && !(apartment.AlwaysOpen) && (apartment.GetBoundedNpcs().Count > 0))
                    {
                        apartment.FullAccess = false;
                    }
                    else
                    {
                        // A camera already in place goes back to the inventory before the new one
                        // is set; the device count drops only if SetCamera succeeds.
                        if (camera.CurrentLevel() > -1)
                        {
                            _player.inventory.Add(camera.RemCamera());
                        }

                        if (camera.SetCamera(device))
                        {
                            device.RemCount(1);

                            QuestManager.instance.InvokeCondition<InstallSpyDeviceCondition>(device, _target.GetComponentInParent<Apartment>(), -1);
                        }
                    }
                });
            });
        }
    }

    public class UninstallCamera : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            var camera = _target.GetComponent<CameraDeviceController>();

            // A CurrentLevel of -1 means no camera is installed.
            if (camera && camera.CurrentLevel() > -1)
            {
                return true;
            }

            return false;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            var camera = _target.GetComponent<CameraDeviceController>();

            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    var device = camera.RemCamera();

                    _player.inventory.Add(device);

                    QuestManager.instance.InvokeCondition<InstallSpyDeviceCondition>(device, _target.GetComponentInParent<Apartment>(), 1);
                });
            });
        }
    }

    public class InstallTap : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            if (_action.Item == null)
                return false;

            var search = _target.GetComponent<SearchableProps>();

            InventoryItemBase item = _player.inventory.Find(_action.Item.name);

            // Needs a held spy device and a searchable prop; completing the action runs an empty
            // effect, so only the action's state, audio and callbacks happen.
            if (item != null && (item is InventoryItemSpyDevice) && search)
            {
                return true;
            }

            return false;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () => { });
            });
        }
    }

    public class AddPoster : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            return _player.inventory.Find(_action.Item.name) != null;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    InventoryItemFurniture poster = _player.inventory.Find(_action.Item.name) as InventoryItemFurniture;

                    poster.RemCount(1);

                    PosterController controller = _target.GetComponent<PosterController>();

                    // A poster already on the controller is taken off first and its returned item
                    // is not added to the inventory.
                    if (!controller.IsEmpty())
                    {
                        controller.TakePoster();
                    }

                    controller.AddPoster(poster);

                    // Placing reports -1 to AddPosterCondition, and RemovePoster reports +1.
                    QuestManager.instance.InvokeCondition<AddPosterCondition>(poster, -1);
                });
            });
        }
    }

    public class RemovePoster : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            return !_target.GetComponent<PosterController>().IsEmpty();
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    InventoryItemFurniture poster = _target.GetComponent<PosterController>().TakePoster();

                    _player.inventory.Add(poster, 1);

                    QuestManager.instance.InvokeCondition<AddPosterCondition>(poster, 1);
                });
            });
        }
    }

    /// <summary>
    /// Open mailbox window
    /// </summary>
    public class OpenMailbox : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            return true;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    // The mailbox window is found among the target's children, inactive ones
                    // included, and shown.
                    _target.GetComponentInChildren<MailboxWindow>(true).Show();
                });
            });
        }
    }

    public class Callphone : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            return true;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    SceneGui.instance.AccelerationOff();

                    // The target must carry both an Npc and a SpyPhone; the phone stays in use
                    // until the dialogue's completion callback.
                    var npc = _target.GetComponent<Npc>();
                    var phone = _target.GetComponent<SpyPhone>();

                    phone.InUse = true;

                    _player.StartDialogue(npc.DialogId, npc, () =>
                    {
                        phone.InUse = false;
                    });

                    // Reported as soon as the dialogue starts, not when it ends.
                    QuestManager.instance.InvokeCondition<AnswerPhoneCondition>();
                });
            });
        }
    }

    public class RemoveBox : PlayerActionCallback
    {
        public override bool Available(Player _player, Transform _target, PlayerAction _action)
        {
            return true;
        }

        protected override void Run(Player _player, Transform _target, PlayerAction _action)
        {
            _player.ApplyAction(_target, _action, () =>
            {
                TryApplyAction(_player, _target, _action, () =>
                {
                    // Clears the prop's inventory and then deactivates the whole target object.
                    _target.GetComponent<SearchableProps>().Inventory.Clear();
                    _target.gameObject.SetActive(false);
                });
            });
        }
    }
}
