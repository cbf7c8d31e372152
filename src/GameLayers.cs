/*
 * Resolves the Interaction and Damage layers by name on first access and caches them, each as an
 * index plus its single-bit mask.
 */
using UnityEngine;

public class GameLayers
{
    private static Layer interaction;
    private static Layer damage;
    private static bool initialised;

    public static Layer Interaction
    {
        get
        {
            Initialise();
            return interaction;
        }
    }

    public static Layer Damage
    {
        get
        {
            Initialise();
            return damage;
        }
    }

    public static int GetCollisionMask(Layer layer)
    {
        int mask = 0;

        // Sets bit i for each layer that the 3D physics settings let collide with the given layer.
        for (int i = 0; i < 31; ++i)
        {
            if (!Physics.GetIgnoreLayerCollision(layer.Value, i))
            {
                mask |= 1 << i;
            }
        }

        return mask;
    }

    public static void Initialise()
    {
        // Runs once; later calls return the cached layers.
        if (initialised)
        {
            return;
        }

        interaction = new Layer(LayerMask.NameToLayer("Interaction"));
        damage = new Layer(LayerMask.NameToLayer("Damage"));

        initialised = true;
    }

    public class Layer
    {
        public Layer(int value)
        {
            Value = value;
            // For example, layer 8 gives a Mask of 1 << 8 = 256.
            Mask = 1 << value;
        }

        public int Value { get; private set; }
        public int Mask { get; private set; }
    }
}
