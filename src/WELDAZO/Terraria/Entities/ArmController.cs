/*
 * Adds a stored angle to the transform's local z rotation every LateUpdate, on top of the rotation
 * already set that frame.
 */
using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    public class ArmController : MonoBehaviour
    {
        private Transform _transform;
        private float _angle;
        private Quaternion _etalonValue;

        private void Awake()
        {
            _transform = transform;
            _etalonValue = _transform.localRotation;
        }

        private void LateUpdate()
        {
            if (_angle == 0)
            {
                return;
            }

            var angle = _transform.localRotation.eulerAngles;
            angle.z += _angle;
            _transform.localRotation = Quaternion.Euler(angle);
        }

        public void SetAngle(float angle)
        {
            // A zero angle on top of a zero angle restores the Awake rotation; a first zero only
            // stops the offset.
            if (_angle == default && default == angle)
            {
                _transform.localRotation = _etalonValue;
                return;
            }

            _angle = angle;
        }
    }
}
