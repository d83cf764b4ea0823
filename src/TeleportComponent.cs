/*
 * Teleport data stored per entity (delay, finished flag, exit entity, passenger and exit position)
 * that raises events when a teleport component is created or destroyed; TeleportSystem listens to
 * both.
 */
using System;
using UnityEngine;

public class TeleportComponent : ComponentManager<TeleportComponent>
{
    public event Action<Entity> OnTeleportCreated;
    public event Action<Entity> OnTeleportDestroyed;

    public float[] mRemainingTeleportationDelay = new float[1];
    public bool[] mTeleportationFinishedFlags = new bool[1];
    public Entity[] mExitEntities = new Entity[1];
    public Entity[] mPassengerEntities = new Entity[1];
    public float[] mExitPositions = new float[1];
    public TeleportComponent(Scene scene)
        : base(scene)
    {
    }

    public override ComponentManager<TeleportComponent>.Index CreateComponent(Entity entity)
    {
        // The base creates the component before the event is raised, so listeners can already look
        // up its index.
        ComponentManager<TeleportComponent>.Index index = base.CreateComponent(entity);
        if(OnTeleportCreated != null)
        {
            OnTeleportCreated(entity);
        }
        return index;
    }

    public override void DestroyComponent(Entity entity)
    {
        // The event is raised before the base destroy, so listeners can still read this entity's
        // arrays, such as its exit entity.
        if (OnTeleportDestroyed != null)
        {
            OnTeleportDestroyed(entity);
        }
        base.DestroyComponent(entity);
    }
}
