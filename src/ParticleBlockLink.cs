/*
 * Keeps a particle emitter in step with a Block: emission stops when the block hides and resumes
 * when it shows. The current state is applied at Start.
 */
using UnityEngine;

public class ParticleBlockLink : MonoBehaviour
{
    public Block    block;
    public bool     onlyBelowView;

    public ParticleBlockLink()
    {
        
    }

    public void Start()
    {
        if (block == null)
        {
            Debug.LogError(this + " not set up right.", this);
            return;
        }
        block.Hidden += TurnOff;
        block.Shown += TurnOn;
        if (block.hidden)
        {
            TurnOff();
        }
        else
        {
            TurnOn();
        }
    }

    private void TurnOn()
    {
        if (onlyBelowView)
        {
            // Emits only when the view's current row does not exceed the block's row. This is
            // checked at show time only.
            particleEmitter.emit = View.currentRow <= block.position.row;
        }
        else
        {
            particleEmitter.emit = true;
        }
    }

    private void TurnOff()
    {
        particleEmitter.emit = false;
    }
}
