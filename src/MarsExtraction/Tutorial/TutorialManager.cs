/*
 * Chains tutorial scenarios: Start subscribes NextScenario to every scenario's ScenarioCompleted
 * event and calls it with -1, which begins scenario 0.
 */
using UnityEngine;

namespace MarsExtraction.Tutorial
{
    public sealed class TutorialManager : MonoBehaviour {

        // private fields
        [SerializeField]
        private TutorialScenario[] _scenarios = new TutorialScenario[4];
        private int _scenarioCount = 0;

        void Start()
        {
            _scenarioCount = _scenarios.Length;

			for (int i = 0; i <_scenarioCount;i++){
				_scenarios[i].ScenarioCompleted += NextScenario;
			}
			
			// begin tutorial
			NextScenario(-1);
        }
		
        private void NextScenario(int currentId)
        {
			
			// The argument is taken as the finished index; with 4 scenarios, 3 gives 4, which is
			// not below 4, so nothing more starts.
			if (currentId + 1 < _scenarioCount) {
				_scenarios[currentId+1].BeginTutorial();
			}
        }
    }  
}
