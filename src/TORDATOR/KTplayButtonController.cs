using System.Collections;

using UnityEngine;

using RC.DataItem;
using RC;
using RC.UI;

#if ENABLE_KTPLAY
using KT.Unity;
#endif

namespace TORDATOR {
    public class KTplayButtonController : MonoBehaviour {
        [SerializeField]
        private Transform ktPlayButtonTransform;
        [SerializeField]
        private Transform doubler;
        private static KTplayButtonController _instance;

        public static KTplayButtonController Instance { get { return RC2Utill.GetInstance<KTplayButtonController>(ref _instance); } }

        private void Awake() {
            _instance = this;
            gameObject.SetActive(false);
            doubler.gameObject.SetActive(false);
        }

        private void OnEnable() {
            if (RC.SDK.KTPlaySDK.IsKTPlayEnabled()) {
                ktPlayButtonTransform.gameObject.SetActive(true);
            } else {
                ktPlayButtonTransform.gameObject.SetActive(false);
            }
            RC.SDK.KTPlaySDK.isEnableEvent += ktplayEnableEvent;
        }

        private void OnDisable() {
            RC.SDK.KTPlaySDK.isEnableEvent -= ktplayEnableEvent;
        }

        private IEnumerator showDoubler(float duration, Vector3 oldPosition) {
            doubler.position = oldPosition;
            doubler.gameObject.SetActive(true);
            yield return new WaitForSeconds(duration);
            doubler.gameObject.SetActive(false);
        }

        public static void Show(MonoBehaviour obj) {
            if (!RC.SDK.KTPlaySDK.IsKTPlayEnabled()) {
                return;
            }
            if (Instance == null) {
                return;
            }
            KTplayButtonController ktBC = Instance;
            if (ktBC == null) {
                return;
            }
            Vector3 oldPosition = ktBC.transform.position;
            ktBC.transform.parent = obj.transform;
            Vector3 pos = ktBC.transform.localPosition;
            pos.x = pos.y = 0;
            ktBC.transform.localPosition = pos;
            if (ktBC.gameObject.activeSelf) {
                ktBC.StartCoroutine(ktBC.showDoubler(0.5f, oldPosition));
            }
            ktBC.gameObject.SetActive(true);
        }

        private void ktplayEnableEvent(bool isEnable) {
            if (isEnable) {
                ktPlayButtonTransform.gameObject.SetActive(true);
            } else {
                ktPlayButtonTransform.gameObject.SetActive(false);
            }
        }
    }
}
