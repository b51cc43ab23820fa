using System;
using UnityEngine;

namespace DordaTra.LCC.App
{
    /// <summary>
    /// Owns the main camera. A pose set through SetCameraTransform or SetOrbitCameraTransform raises
    /// OnCameraSetHandler; any other change of the camera's pose raises OnCameraOperateHandler once,
    /// in the LateUpdate of the frame it happened in.
    /// </summary>
    public class AppMgr : SingletonMono<AppMgr>
    {
        private Camera _mainCamera;
        private Vector3 _lastCameraPosition;
        private Quaternion _lastCameraRotation = Quaternion.identity;

        public event Action OnCameraSetHandler;
        public event Action OnCameraOperateHandler;

        public Camera MainCamera
        {
            get
            {
                if (_mainCamera == null)
                {
                    _mainCamera = Camera.main;
                    if (_mainCamera == null)
                        _mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
                }

                return _mainCamera;
            }
        }

        public PerspectiveType PerspectiveType { get; set; }

        public float OrbitRadius { get; private set; } = 5f;

        private void Start()
        {
            RecordCameraPose();
        }

        private void LateUpdate()
        {
            Transform cameraTransform = MainCamera.transform;
            if (cameraTransform.position != _lastCameraPosition || cameraTransform.rotation != _lastCameraRotation)
            {
                RecordCameraPose();
                OnCameraOperateHandler?.Invoke();
            }
        }

        public void SetCameraTransform(Vector3 position, Quaternion rotation)
        {
            MainCamera.transform.position = position;
            MainCamera.transform.rotation = rotation;
            RecordCameraPose();
            OnCameraSetHandler?.Invoke();
        }

        public void SetOrbitCameraTransform(Vector3 position, Quaternion rotation, float radius)
        {
            OrbitRadius = radius;
            SetCameraTransform(position, rotation);
        }

        /// <summary>
        /// The angle in degrees between the camera's forward and the point seen from the camera.
        /// </summary>
        public float CalcIncludedAngleWithCamera(Vector3 point)
        {
            Transform cameraTransform = MainCamera.transform;
            return Vector3.Angle(cameraTransform.forward, point - cameraTransform.position);
        }

        private void RecordCameraPose()
        {
            _lastCameraPosition = MainCamera.transform.position;
            _lastCameraRotation = MainCamera.transform.rotation;
        }
    }
}
