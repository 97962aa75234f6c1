/*
 * Spins its RectTransform about z at RotSpeed degrees per second, using deltaTime; the minus sign
 * sets the direction.
 */
using UnityEngine;

public class Logo : MonoBehaviour {
        RectTransform _Trans;
        public float RotSpeed = 20.0f;
        void Start()
        {
                _Trans = GetComponent<RectTransform>();
        }

        void Update()
        {
                float rot = Time.deltaTime * RotSpeed;
                _Trans.Rotate(0f, 0f, -rot);
        }
}
