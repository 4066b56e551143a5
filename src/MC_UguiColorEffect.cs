using UnityEngine;

/// <summary>
/// Two-colour gradient over a uGUI graphic (the floating battle numbers): the first colour at the
/// top (VERTICAL) or left (HORIZONTAL) edge, the second at the opposite one. The engine stand-in
/// builds no meshes to tint, so the gradient is only kept here.
/// </summary>
public class MC_UguiColorEffect : MonoBehaviour
{
	public enum E_DIRECTION
	{
		VERTICAL,
		HORIZONTAL,
	}

	public E_DIRECTION eDirection = E_DIRECTION.VERTICAL;
	public Color colorStart = Color.white;
	public Color colorEnd = Color.white;

	public void setGradationColor(Color colorStart, Color colorEnd)
	{
		this.colorStart = colorStart;
		this.colorEnd = colorEnd;
	}

	public void setGradationDir(E_DIRECTION eDirection)
	{
		this.eDirection = eDirection;
	}
}
