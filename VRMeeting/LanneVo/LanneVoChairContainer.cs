using UnityEngine;

namespace LanneVo
{
    public class LanneVoChairContainer
    {
        private LanneVoController avatarController;
        private LanneVoPoseModifier poseModifier;
        private GameObject chairObj;
        private Transform chairSlot;
        private LanneVoChairController chairController;
        private float chairHeight;
        private int curChairIndex;

        public GameObject ChairObj { get { return chairObj; } }
        public Transform ChairSlot { get { return chairSlot; } }
        public float ChairHeight
        {
            get { return chairHeight; }
            set
            {
                chairHeight = value;
                if (chairController != null)
                {
                    chairController.SetHeight(chairHeight);
                }
            }
        }

        GameObject ChairPrefab
        {
            get
            {
                if (IsUseDefaultChair())
                {
                    return LanneVoManager.instance.ChairPrefab;
                }
                else
                {
                    return LanneVoManager.instance.ChairPrefabSettings[curChairIndex].chairPrefab;
                }
            }
        }
        GameObject ChairAppearVFXPrefab
        {
            get
            {
                if (IsUseDefaultChair())
                {
                    return LanneVoManager.instance.ChairAppearVFXPrefab;
                }
                else
                {
                    return LanneVoManager.instance.ChairPrefabSettings[curChairIndex].chairAppearVFXPrefab;
                }
            }
        }
        GameObject ChairDisappearVFXPrefab
        {
            get
            {
                if (IsUseDefaultChair())
                {
                    return LanneVoManager.instance.ChairDisappearVFXPrefab;
                }
                else
                {
                    return LanneVoManager.instance.ChairPrefabSettings[curChairIndex].chairDisappearVFXPrefab;
                }
            }
        }

        public LanneVoChairContainer(LanneVoController avatarController, LanneVoPoseModifier poseModifier)
        {
            this.avatarController = avatarController;
            this.poseModifier = poseModifier;
            this.chairSlot = new GameObject("ChairSlot").transform;
        }

        public void Deinitialize()
        {
            if (chairObj != null)
            {
                GameObject.Destroy(chairObj);
            }
            if (chairSlot != null)
            {
                GameObject.Destroy(chairSlot.gameObject);
            }
        }
        public void CreateChair()
        {
            curChairIndex = avatarController.ChairIndex;
            if (avatarController.IsChairForcedHidden)
            {
                return;
            }

            SpawnChair();
            SpawnChairAppearVFX();
        }

        public void UpdateChair()
        {
            if (chairObj != null && !avatarController.IsChairForcedHidden && curChairIndex != avatarController.ChairIndex)
            {
                DestroyChair();
                CreateChair();
            }
        }

        public void DestroyChair()
        {
            if (poseModifier.IsOnDestroy == false && !avatarController.IsChairForcedHidden)
            {
                SpawnChairDisappearVFX();
            }
            GameObject.Destroy(chairObj);
            chairObj = null;
        }

        void SpawnChair()
        {
            if (ChairPrefab != null)
            {
                chairObj = SpawnObjectIntoChairSlot(ChairPrefab);
                chairController = chairObj.GetComponent<LanneVoChairController>();
                if (chairController != null)
                {
                    InitializeChair(chairController);
                }
            }
        }

        void SpawnChairAppearVFX()
        {
            if (ChairAppearVFXPrefab != null)
            {
                GameObject chairAppearVFXObj = SpawnObjectIntoChairSlot(ChairAppearVFXPrefab);
                LanneVoChairController chairAppearVFXController = chairAppearVFXObj.GetComponent<LanneVoChairController>();
                if (chairAppearVFXController != null)
                {
                    InitializeChair(chairAppearVFXController);
                }
            }
        }

        void SpawnChairDisappearVFX()
        {
            if (ChairDisappearVFXPrefab != null)
            {
                GameObject chairDisappearVFXObj = SpawnObjectIntoChairSlot(ChairDisappearVFXPrefab);
                LanneVoChairController chairDisappearVFXController = chairDisappearVFXObj.GetComponent<LanneVoChairController>();
                if (chairDisappearVFXController != null)
                {
                    InitializeChair(chairDisappearVFXController);
                }
            }
        }

        GameObject SpawnObjectIntoChairSlot(GameObject prefab)
        {
            GameObject obj = GameObject.Instantiate(prefab);
            obj.transform.parent = ChairSlot;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            return obj;
        }

        void InitializeChair(LanneVoChairController chairController)
        {
            chairController.PoseModifier = this.poseModifier;
            chairController.SetHeight(this.chairHeight);
            chairController.Initialize();
        }

        bool IsUseDefaultChair()
        {
            return curChairIndex < 0 ||
                    LanneVoManager.instance.ChairPrefabSettings == null ||
                    !(LanneVoManager.instance.ChairPrefabSettings.Length > curChairIndex);
        }

        public void SetForcedHidden(bool isForceHidden)
        {
            Debug.Log("SetForcedHidden: " + isForceHidden);
            if (isForceHidden)
            {
                if (chairObj != null)
                {
                    DestroyChair();
                }
            }
            else
            {
                if (chairObj == null)
                {
                    var state = (AvatarPoseState)poseModifier.GetCurStateId();
                    if (state == AvatarPoseState.SitIdleState || state == AvatarPoseState.SitState)
                    {
                        CreateChair();
                    }
                }
            }
        }
    }
}
