// Plain stand-in for the EasyTouch joystick: a component whose two axes hold the stick's values.
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
    public class Axis
    {
        public float axisValue;
    }

    public Axis axisX = new Axis();
    public Axis axisY = new Axis();
}
