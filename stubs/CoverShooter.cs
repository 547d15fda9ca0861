// Stand-in for the cover-shooter asset, which can't be had here: only the members that the scripts in
// src/ call. The asset's own behaviour (shooting, aiming, enemy death) is not rebuilt.
using UnityEngine;

namespace CoverShooter
{
    public class Gun : MonoBehaviour { }

    public class CharacterMotor : MonoBehaviour
    {
        public Gun Gun;
    }

    public class ThirdPersonCamera : MonoBehaviour
    {
        public bool RotateWhenUnlocked;
        public static bool isAimMoving;
    }

    public class MobileController : MonoBehaviour
    {
        public static bool isShooting;
    }
}
