using UnityEngine;

public class PhysicsObjectVelocityAdder : MonoBehaviour 
{
	HingeJoint2D m_hingeJoint2D;
	float m_motorTimer;
	float m_timeToMotorFor = 0.1f;
	float m_motorSpeed;
	float m_maximumMotorTorque;
	JointMotor2D m_motor;

	/// <summary>
	/// The joint's configured motor speed and torque are cached as the right-facing push.
	/// Left-facing uses the negated speed.
	/// </summary>
	void Start ()
	{
		m_hingeJoint2D = GetComponent<HingeJoint2D>();

		// save the values
		m_motorSpeed = m_hingeJoint2D.motor.motorSpeed;
		m_maximumMotorTorque = m_hingeJoint2D.motor.maxMotorTorque;

		// create a blank motor to edit
		m_motor = new JointMotor2D();
	}

	void Update () 
	{
		// turn off the motor when the timer has ran out
		if ( Time.time > m_motorTimer + m_timeToMotorFor && m_hingeJoint2D.useMotor == true)
		{
			m_hingeJoint2D.useMotor = false;
		}
	}

	public void AddTheVelocity(bool facingRight)
	{
		m_hingeJoint2D.useMotor = true;
		// The motor stays on for m_timeToMotorFor (0.1s) and then Update turns it off. Calling
		// again restarts that window.
		m_motorTimer = Time.time;
		
		// apply new values
		if ( facingRight )
		{
			m_motor.motorSpeed = m_motorSpeed;				
			m_motor.maxMotorTorque = m_maximumMotorTorque;
		}
		else
		{
			m_motor.motorSpeed = - m_motorSpeed;				
			m_motor.maxMotorTorque = m_maximumMotorTorque;
		}
		
		m_hingeJoint2D.motor = m_motor;
	}
}
