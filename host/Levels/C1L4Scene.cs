using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// "C1L4": World interaction: doors, switches, puzzles, breakables.
/// North row (z 40): the doors, the power supply and switch, the targets and shootables; past it
/// (z 60), the exit.
/// South row (z -40): the barrel by the breakable wall, the prop and a crate, the push blocks, the
/// player trigger and the wall the player walks through. Far south-west: two power
/// cells and two power stations; once both stations' switches are lit, their door opens.
/// </summary>
public static class C1L4Scene
{
    public static void Build() => Level.Build("C1L4", StoryProgression.C1L4, "C1L5", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        // Doors: one locked by the blue key (the key lies behind it), one by an objective, a
        // rotating door, and an elevator door with its button.
        var keyDoor = Level.SlidingDoor("Blue Key Door", new Vector3(20, 2, 40), new Vector3(4, 4, 0.5f));
        Level.Interact(keyDoor.gameObject, keyDoor.ToggleOpen).needsBlueKey = true;
        Pickups.Key("Blue Key", new Vector3(20, 1, 34), Key.KeyColor.Blue);

        var objectiveDoor = Level.SlidingDoor("Objective Door", new Vector3(28, 2, 40), new Vector3(4, 4, 0.5f));
        Level.Interact(objectiveDoor.gameObject, objectiveDoor.ToggleOpen).needsObjective = 1;

        var rotating = Level.Box("Rotating Door", new Vector3(36, 2, 40), new Vector3(4, 4, 0.5f)).AddComponent<RotateDoor>();
        rotating.closedRotation = Quaternion.identity;
        rotating.openRotation = Quaternion.Euler(0, 90, 0);
        rotating.slideSpeed = 10;
        rotating.finishSound = "event:/Misc. SFX/Doors/Door Stop";
        Level.Interact(rotating.gameObject, rotating.ToggleOpen);

        var elevator = Level.SlidingDoor("Elevator Door", new Vector3(44, 2, 40), new Vector3(4, 4, 0.5f));
        elevator.openPosition = new Vector3(48, 2, 40);
        elevator.delay = 0.5f;
        var button = Level.Box("Elevator Button", new Vector3(41, 1.5f, 39.5f), new Vector3(1, 1, 0.2f)).AddComponent<ElevatorButton>();
        button.gameObject.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Elevator Button") };
        button.doorScript = elevator;
        Level.Interact(button.gameObject, elevator.ToggleOpen);
        // The button shows the door's state once the door arrives, and neutral while it moves.
        button.GetComponent<InteractScript>().interactEvent.AddListener(button.Neutral);
        elevator.openEvent.AddPersistentListener(button, nameof(ElevatorButton.Switch));
        elevator.closeEvent.AddPersistentListener(button, nameof(ElevatorButton.Switch));
        Level.Exit(new Vector3(0, 1.9f, 60));

        // A fake door that never opens, and one that needs the green key (lying before it) and an objective.
        var fakeDoor = Level.SlidingDoor("Fake Door", new Vector3(54, 2, 40), new Vector3(4, 4, 0.5f));
        Level.Interact(fakeDoor.gameObject, fakeDoor.ToggleOpen).fake = true;
        var greenDoor = Level.SlidingDoor("Green Key Door", new Vector3(62, 2, 40), new Vector3(4, 4, 0.5f));
        var greenLock = Level.Interact(greenDoor.gameObject, greenDoor.ToggleOpen);
        greenLock.needsGreenKey = true;
        greenLock.needsObjective = 1;
        Pickups.Key("Green Key", new Vector3(62, 1, 34), Key.KeyColor.Green);

        // The power switch turns on by interact; shooting the power supply cuts its power.
        Sprite[] powerSprites = { Assets.Sprite("Switch Off"), Assets.Sprite("Switch On"), Assets.Sprite("Switch No Power") };
        var powerSwitch = SpriteObject("Power Switch", new Vector3(-24, 1.5f, 39.5f));
        powerSwitch.GetComponent<SpriteRenderer>().sprite = powerSprites[0];
        var hum = Level.Child("Switch Hum", powerSwitch.transform, Vector3.zero).AddComponent<StudioEventEmitter>();
        hum.Event = "event:/Misc. SFX/Switch Hum";
        hum.PlayEvent = EmitterGameEvent.ObjectStart;
        powerSwitch.AddComponent<BoxCollider>();
        // The switch's save reads and writes slots 1 and 2, so its save list is given them.
        powerSwitch.AddComponent<GenericSerializationClass>().genericAttributes.specialSerialization.AddRange(new[] { 0, 0 });
        var switchSave = powerSwitch.AddComponent<PowerSwitchSerialization>();
        switchSave.offSprite = powerSprites[0];
        switchSave.onSprite = powerSprites[1];
        switchSave.noPowerSprite = powerSprites[2];
        powerSwitch.AddComponent<InteractSerialization>();
        var switchInteract = Level.Interact(powerSwitch, hum.Stop);
        switchInteract.interactEvent.AddListener(() => switchInteract.ChangeSprite(powerSprites[1]));
        var switchToggle = powerSwitch.AddComponent<ToggleComponent>();
        switchToggle.behv = switchInteract;
        switchInteract.interactEvent.AddListener(switchToggle.Toggle);

        var supply = SpriteObject("Power Supply", new Vector3(-20, 2, 40));
        supply.tag = "Power Supply";
        supply.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        supply.AddComponent<StudioEventEmitter>().Event = "event:/Misc. SFX/Power Supply Hum";
        var power = supply.AddComponent<PowerSupply>();
        power.offSprite = Assets.Sprite("Power Supply Off");
        power.shotAud = "event:/Misc. SFX/Power Supply Shot";
        power.damagedEffect = Level.Child("Sparks", supply.transform, Vector3.zero).AddComponent<ParticleSystem>();
        power.powerOffEvent.AddListener(() => { switchInteract.ChangeSprite(powerSprites[2]); switchInteract.enabled = false; });

        // A shoot target opens its gate; a toggle target steps through two states, and every
        // third shot at it shows a hidden platform (Noclip).
        var gate = Level.SlidingDoor("Target Gate", new Vector3(-30, 2, 44), new Vector3(4, 4, 0.5f));
        var target = Level.Box("Shoot Target", new Vector3(-30, 2, 40), new Vector3(1, 1, 0.2f));
        target.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Target On") };
        target.AddComponent<StudioEventEmitter>().Event = "event:/Misc. SFX/Target Hit";
        target.AddComponent<InteractScript>().interactEvent.AddListener(gate.ToggleOpen);
        target.AddComponent<ShootTarget>().offMat = Assets.Material("Target Off");

        var secret = Level.Box("Noclip Platform", new Vector3(-36, 0.5f, 46), new Vector3(3, 1, 3));
        secret.SetActive(false);
        var toggleTarget = Level.Box("Toggle Target", new Vector3(-36, 2, 40), new Vector3(1, 1, 0.2f));
        toggleTarget.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Toggle Off") };
        toggleTarget.AddComponent<GenericSerializationClass>();
        var noclip = toggleTarget.AddComponent<Noclip>();
        noclip.maxShoots = 3;
        noclip.enableObject = secret;
        var toggle = toggleTarget.AddComponent<ToggleShootTarget>();
        toggle.states = new[] { ToggleState("Toggle Off", noclip), ToggleState("Toggle On", noclip) };

        var shootable = Level.Box("Generic Shootable", new Vector3(-42, 2, 40), new Vector3(1, 2, 1)).AddComponent<GenericShootable>();
        shootable.gameObject.AddComponent<GenericSerializationClass>();
        shootable._health = 30;
        shootable.hitEffect = Level.Child("Shootable Hit", shootable.transform, Vector3.zero).AddComponent<ParticleSystem>();
        shootable.deathObject = Level.Child("Shootable Remains", null, new Vector3(-42, 0.5f, 40));
        shootable.deathObject.SetActive(false);

        // A tank whose death sets off a one-shot explosion (BaseExplosion, ExplosionForce).
        var tank = Level.Box("Explosive Tank", new Vector3(-48, 1, 40), new Vector3(1, 2, 1)).AddComponent<GenericShootable>();
        tank._health = 10;
        var blast = Level.Child("Tank Explosion", null, new Vector3(-48, 1, 40)).AddComponent<BaseExplosion>();
        blast.destroyOnStart = true;
        blast.radius = 6;
        blast.playerShakeRadius = 8;
        blast.pushForce = 1;
        blast.visionMask = ~(1 << 2);
        blast.remnants = Remnants("Tank Remnants", blast.transform);
        tank.deathObject = blast.gameObject;
        blast.gameObject.SetActive(false);

        // The barrel by the breakable wall, the prop and a crate; its pieces push the player too.
        var wall = Level.Box("Breakable Wall", new Vector3(0, 2.5f, -40), new Vector3(6, 5, 1));
        wall.tag = "Breakable Wall";
        var broken = wall.AddComponent<BrokenWallScript>();
        broken.brokenWallObject = Remnants("Broken Wall", wall.transform);

        var barrelObject = SpriteObject("Barrel", new Vector3(0, 1, -37));
        barrelObject.tag = "Barrel";
        barrelObject.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        var barrel = barrelObject.AddComponent<Barrel>();
        barrel.radius = 6;
        barrel.playerShakeRadius = 8;
        barrel.pushForce = 1;
        barrel.destroyWall = true;
        barrel.visionMask = ~(1 << 2);
        barrel.destroyedSprite = Assets.Sprite("Barrel Destroyed");
        barrel.remnants = Remnants("Barrel Remnants", barrelObject.transform);
        barrel.remnants.GetComponent<ExplosionForce>().pushPlayer = true;
        Level.Box("Crate", new Vector3(0, 0.5f, -35.5f), new Vector3(1, 1, 1));

        var prop = SpriteObject("Prop", new Vector3(3, 1, -37));
        prop.AddComponent<BoxCollider>();
        var propHealth = prop.AddComponent<PropHealth>();
        prop.GetComponent<GenericSerializationClass>().genericAttributes.specialSerialization.AddRange(new[] { 0, 0, 0, 0 });
        prop.AddComponent<SpriteChanger>().animationInformation = new SpriteAnimation { diffuseMaps = new Sprite[0], emitMaps = new Sprite[0] };
        propHealth.healthLevels = new[] { 100, 60, 1 };
        propHealth.hitLevelSprites = new[] { Assets.Sprite("Prop Broken"), Assets.Sprite("Prop Damaged"), Assets.Sprite("Prop") };
        propHealth.hitLevelEmitSprites = new[] { Assets.Sprite("Prop Broken Emit"), Assets.Sprite("Prop Damaged Emit"), Assets.Sprite("Prop Emit") };
        propHealth.hitLevelSounds = new[] { "event:/Misc. SFX/Props/Break", "event:/Misc. SFX/Props/Crack", "" };
        propHealth.damageEffects = new[] { Level.Child("Prop Dust 1", prop.transform, Vector3.zero).AddComponent<ParticleSystem>(), Level.Child("Prop Dust 2", prop.transform, Vector3.zero).AddComponent<ParticleSystem>() };
        propHealth.gib = Remnants("Prop Gibs", prop.transform);
        propHealth.disableCol = true;

        // Push blocks: each is grabbed by interact and latches at its target. The first stands in
        // a pen at x 20, its bounds and target in the pen's space.
        var pen = Level.Child("Push Block Pen", null, new Vector3(20, 0, -40)).transform;
        var pully = PushBlock("Push Block", new Vector3(16, 1, -40)).AddComponent<Pully>();
        pully.transform.SetParent(pen, true);
        pully.moveAlongVectorMin = new Vector3(-4, 1, -4);
        pully.moveAlongVectorMax = new Vector3(4, 1, 0);
        pully.targetLocation = new Vector3(4, 1, 0);
        pully.targetLooseness = 0.3f;
        pully.playerStandOffset = new Vector3(0, 0.1f, -2);
        pully.metMaterial = Assets.Material("Block Met");
        pully.unmetMaterial = Assets.Material("Block Unmet");
        pully.metSound = "event:/Misc. SFX/Block Latch";
        pully.unmetSound = "event:/Misc. SFX/Block Unlatch";
        pully.autoUnlatch = true;
        Level.Interact(pully.gameObject, pully.TogglePulling);

        var pullyNew = PushBlock("Push Block New", new Vector3(36, 1, -40)).AddComponent<PullyNew>();
        var body = pullyNew.gameObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        pullyNew.colSizeLetGo = pullyNew.colSizePulling = new Vector3(2, 2, 2);
        pullyNew.colPositionLetGo = pullyNew.colPositionPulling = Vector3.zero;
        pullyNew.targetLocation = new Vector3(36, 1, -34);
        pullyNew.targetLooseness = 0.3f;
        pullyNew.playerStandOffset = new Vector3(0, 0.1f, -2);
        pullyNew.hasHorMovement = false;
        pullyNew.metMaterial = Assets.Material("Block Met");
        pullyNew.unmetMaterial = Assets.Material("Block Unmet");
        pullyNew.metSound = "event:/Misc. SFX/Block Latch";
        pullyNew.unmetSound = "event:/Misc. SFX/Block Unlatch";
        pullyNew.autoUnlatch = true;
        Level.Interact(pullyNew.gameObject, pullyNew.TogglePulling);
        pullyNew.latchedEvent.AddListener(pullyNew.Lock);

        // A player trigger that turns the alarm light on while the player stands in it, and a
        // fake wall the player walks through.
        var alarm = Level.Child("Alarm Light", null, new Vector3(-20, 4, -40)).AddComponent<Light>();
        alarm.enabled = false;
        var zone = Level.Trigger("Alarm Zone", new Vector3(-20, 1, -40), new Vector3(4, 2, 4));
        var alarmToggle = zone.AddComponent<ToggleComponent>();
        alarmToggle.behv = alarm;
        var send = zone.AddComponent<SendEventOnCollision>();
        send.collisionEvent.AddListener(alarmToggle.Toggle);
        send.outOfCollisionEvent.AddListener(alarmToggle.Toggle);
        Level.Box("Fake Wall", new Vector3(-30, 2.5f, -40), new Vector3(6, 5, 1)).AddComponent<IgnorePhysicsWithPlayer>();

        C1L2Scene.PowerCell("Power Cell 1", new Vector3(-66, 1, -90));
        C1L2Scene.PowerCell("Power Cell 2", new Vector3(-74, 1, -90));
        var placements = new GameObject("Power Stations").AddComponent<L4VilePlacements>();
        placements.blankChecks = new[] { C1L2Scene.PowerStation("Power Station 1", new Vector3(-66, 1.5f, -74)).endSwitchObject, C1L2Scene.PowerStation("Power Station 2", new Vector3(-74, 1.5f, -74)).endSwitchObject };
        var powerDoor = Level.SlidingDoor("Power Door", new Vector3(-84, 2, -74), new Vector3(4, 4, 0.5f));
        placements.eventInvoke.AddListener(() => powerDoor.ToggleOpen(true));
        placements.backwardsEvent.AddListener(() => powerDoor.ToggleOpen(false));

        // East (x 70): a gunner walled in on all sides, so it never sees the player (for the save tests).
        foreach (var (x, z, width, depth) in new[] { (70f, 4f, 9f, 1f), (70f, -4f, 9f, 1f), (66f, 0f, 1f, 9f), (74f, 0f, 1f, 9f) })
            Level.Box("Gunner Booth", new Vector3(x, 5, z), new Vector3(width, 10, depth));
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(70, 0, 0));
    }

    static ToggleShootTarget.ToggleState ToggleState(string material, Noclip noclip)
    {
        var state = new ToggleShootTarget.ToggleState { shotEvent = new UnityEvent(), shotMaterials = new[] { Assets.Material(material) }, sound = "event:/Misc. SFX/Target Toggle" };
        state.shotEvent.AddListener(noclip.Shot);
        return state;
    }

    static GameObject PushBlock(string name, Vector3 position)
    {
        var block = Level.Box(name, position, new Vector3(2, 2, 2));
        block.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Block Unmet") };
        block.AddComponent<StudioEventEmitter>().Event = "event:/Misc. SFX/Block Move";
        return block;
    }

    /// <summary>The inactive pieces left when something breaks, pushed apart by ExplosionForce; on
    /// "Ignore Raycast", so they block no shot or blast. Each is a sprite turned to the player.</summary>
    static GameObject Remnants(string name, Transform parent)
    {
        var remnants = Level.Child(name, parent, Vector3.zero);
        for (int i = 0; i < 3; i++)
        {
            var piece = Level.Child(name + " Piece " + (i + 1), remnants.transform, new Vector3(i - 1, 0, 0));
            piece.layer = 2;
            piece.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<SpriteRenderer>().sprite = Assets.Sprite(name);
            piece.AddComponent<Billboard>();
        }
        var force = remnants.AddComponent<ExplosionForce>();
        force.radius = 3;
        force.visionMask = 1;
        remnants.SetActive(false);
        return remnants;
    }

    static GameObject SpriteObject(string name, Vector3 position)
    {
        var go = Level.Child(name, null, position);
        go.AddComponent<SpriteRenderer>().sprite = Assets.Sprite(name);
        return go;
    }
}
