/*
 * Test helper that sets up analytics from a serialized manager when none exists yet. It then
 * reports the integration test as passed after a five-second wait.
 */
using System.Collections.Generic;
using UnityEngine;
using RC.SDK;

namespace RCTesting
{
    public class RC_AnalyticsTesting : MonoBehaviour
    {
        [SerializeField] private Analytics analyticsManager;

        void Awake()
        {
            initAnalitycs();
            StartCoroutine(Testing());
        }

        private void initAnalitycs()
        {
            // Skipped when no manager is assigned or Analytics.Instance is already set.
            if (analyticsManager != null && Analytics.Instance == null)
            {
                Analytics.InitAnalytics(analyticsManager);
            }
        }

        private System.Collections.IEnumerator Testing()
        {
            yield return new WaitForSeconds(5);

            IntegrationTest.Pass();
        }
            
    }
}
