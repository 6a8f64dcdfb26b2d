// Stand-in for I2 Localization: no language data ships, so a term translates to itself;
// parameters are substituted.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string term) { return term; }

        /// <summary>The term itself; with applyParameters, the parameters of the root's LocalizationParamsManager substituted.</summary>
        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreRTLnumbers, bool applyParameters, GameObject localParametersRoot, string overrideLanguage)
        {
            var parameters = applyParameters && localParametersRoot != null ? localParametersRoot.GetComponent<LocalizationParamsManager>() : null;
            return parameters != null ? parameters.Apply(Term) : Term;
        }
    }

    public class LocalizationParamsManager : MonoBehaviour
    {
        readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public void SetParameterValue(string paramName, string paramValue, bool localize = true)
        {
            parameters[paramName] = paramValue;
            var target = GetComponent<Localize>();
            if (target != null) target.OnLocalize();
        }

        internal string Apply(string text)
        {
            foreach (var p in parameters) text = text.Replace("{[" + p.Key + "]}", p.Value);
            return text;
        }
    }

    /// <summary>Shows its term, with the parameters substituted, on the Text beside it.</summary>
    public class Localize : MonoBehaviour
    {
        public string Term;

        public void SetTerm(string primary)
        {
            Term = primary;
            OnLocalize();
        }

        public void OnLocalize()
        {
            var text = GetComponent<Text>();
            var parameters = GetComponent<LocalizationParamsManager>();
            if (text != null && Term != null) text.text = parameters != null ? parameters.Apply(Term) : Term;
        }
    }
}
