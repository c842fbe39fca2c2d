using UnityEngine;

public class BlockPlaceHolder : IBlock, IHideable
{
	
	/// <summary>
	/// Gets triggered on block hidden
	/// </summary>
	public event EventHandler Hidden;
	/// <summary>
	/// Gets triggered on block shown
	/// </summary>
	public event EventHandler Shown;
	
	/// <summary>
	/// Gets triggered when the block is registered with the grid
	/// </summary>
	public void Registered()
	{
	}
	/// <summary>
	/// Will handle destruction of the block
	/// </summary>
	public void DestroyBlock()
	{
	}
	
	/// <summary>
	/// Gets the transform of this block
	/// </summary>
	public Transform transform { get { return null; } }
	
	/// <summary>
	/// Position prop
	/// </summary>
	public Position position { get { throw new System.NotSupportedException(); } set { } }
	/// <summary>
	/// Will get triggered when a trap on this block trigers and you want this block to do something
	/// </summary>
	public void OnTrapTrigger()
	{
	}
	
	/// <summary>
	/// Is hidden?
	/// </summary>
	public bool hidden { get { return false; } }
	
	/// <summary>
	/// Refreshes the block
	/// </summary>
	public void Refresh()
	{
	}
	
	/// <summary>
	/// Hides the block (important! trap as well must handle this!)
	/// </summary>
	/// <param name="playAnimation">
	/// Should the manager play a animation
	/// </param>
	/// <param name="gameManagerReady">
	/// Is the GameManager ready yet?
	/// </param>
	public void Hide(bool playAnimation, bool gameManagerReady)
	{
	}
	
	/// <summary>
	/// Shows the block
	/// </summary>
	/// <param name="playAnimation">
	/// should an animation play while on showing
	/// </param>
	/// <param name="gameManagerReady">
	/// Is the GameManager ready yet?
	/// </param>
	public void Show(bool playAnimation, bool gameManagerReady)
	{
	}

	/// <summary>
	/// Does nothing; a placeholder keeps hidden false whatever is called on it.
	/// </summary>
	public void UpdateHidden() {}
}
