// Stand-in for the Firebase Unity SDK's core (the dependency check the game calls). Not Firebase's code.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    // Spelling as the SDK spells it.
    public enum DependencyStatus
    {
        Available,
        UnavilableMissing
    }

    public static class FirebaseApp
    {
        /// <summary>Nothing is missing here: there are no native libraries to check.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Debug.Log("[Firebase] dependencies checked: " + DependencyStatus.Available);
            // Always Available here, whereas the SDK checks the device and can report a missing
            // dependency.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
