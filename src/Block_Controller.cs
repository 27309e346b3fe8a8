/*
 * Stores which of nine block kinds this object is; it has no behaviour.
 */
using UnityEngine;

public class Block_Controller : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public blocks block;

	public enum blocks
	{
		block1,
		block2,
		block3,
		block4,
		block5,
		block6,
		block7,
		block8,
		block9
	}
}
