/*
 * Moves the camera rig's rotation each frame. While a Target is set, it eases toward it and snaps
 * once close. Otherwise, if rotation is allowed, it applies camera input as pitch and yaw. In
 * every case the child camera's distance is then set from the pitch.
 */
using UnityEngine;
using WeltaVan;

public class CameraRotator : VelrotoBehavior
{
    public bool AllowRotate;

	public Quaternion? Target;
	
	Transform CameraParent;
	
	void Start ()
	{
		this.CameraParent = this.transform.Child ("RotateFix").Child ("Rotator");
		// Starting with the current rotation as Target makes the first Update snap to it and clear
		// it.
		this.Target = this.gameObject.transform.rotation;
	}
	
	void Update ()
	{
		var euler = this.transform.localEulerAngles;
		var cameraMultiplier = 40;
    
    	if (this.Target != null)
		{
		    // Caps the step at 1/24 s, so one long frame moves at most 2/24 of the remaining
		    // angle. At 60 fps the fraction is about 0.033.
		    var t = Mathf.Min (Time.deltaTime, 1 / 24f);
			if (Quaternion.Angle (this.transform.rotation, this.Target.Value) < 0.1f)
			{
				this.transform.rotation = this.Target.Value;
				this.Target = null;
			}
			else
			{
				this.transform.rotation = Quaternion.Slerp (this.transform.rotation, this.Target.Value, 2f * t);
			}
		}
        else if (this.AllowRotate)
        {
            InputMappingsOld.InvertCameraY();
            Vector2 deltaC = Platforms.Current.Input().Camera();
            deltaC *= cameraMultiplier;

            var newX = euler.x + deltaC.y;
            newX = Util.Clamp(10f, 85f, newX);
            var newY = euler.y - deltaC.x;
            euler = new Vector3(newX, newY, euler.z);
                        
            this.transform.localEulerAngles = euler;
        }

	    // Distance follows pitch: 10° gives 63, 85° gives 70 and 47.5° gives 66.5. Mathf.Lerp
	    // clamps, so pitches outside that range give the end values.
	    float cameraZ = Mathf.Lerp(63, 70, (euler.x - 10) / (85f - 10));
	    var cameraP = this.CameraParent.transform.localPosition;
	    cameraP = new Vector3(cameraP.x, cameraP.y, cameraZ);
	    this.CameraParent.transform.localPosition = cameraP;
	}
}
