/*
 * Each new press of the Jump button moves the camera background to the next colour in the cycle
 * red, yellow, green, blue.
 */
using UnityEngine;


public class InputTest : MonoBehaviour
{
	
	bool _jumped;
	int _color;
	
	void FixedUpdate()
	{
		
		if (Input.GetButton("Jump") && !_jumped)
		{
			// _jumped stays set until the button is released, so holding Jump down advances the
			// colour only once.
			_jumped = true;
			_color++;
			switch (_color)
			{
			case 1:
				camera.backgroundColor = Color.red;
				break;
			case 2:
				camera.backgroundColor = Color.yellow;
				break;
			case 3:
				camera.backgroundColor = Color.green;
				break;
			default:
				_color = 0;
				camera.backgroundColor = Color.blue;
				break;
			}
		}
		if (Input.GetButtonUp("Jump"))
		{
			_jumped = false;
		}
	}
}
