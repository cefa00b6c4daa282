// Stand-ins for the plugins and asset-store packs the scripts call (not the real plugins); each
// section says what it stands in for.
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using UnityEngine;

// Stand-in for the Fungus localization component (not the real plugin): keeps the active language.
namespace Fungus
{
    public class Localization : MonoBehaviour
    {
        public string ActiveLanguage { get; private set; }
        public void SetActiveLanguage(string languageName, bool forceUpdate = false) { ActiveLanguage = languageName; }
    }
}

// Stand-in for the GUI animation pack's namespace (not the real plugin): imported, nothing used.
namespace GUIAnimator
{
    static class NamespacePlaceholder { }
}

// Stand-in for the UI kit's animated button (not the real plugin).
namespace Ricimi
{
    public class AnimatedButton : MonoBehaviour
    {
        public bool interactable = true;
    }
}

// Stand-in for the CSV parser plugin (not the real plugin): .NET's TextFieldParser does the parsing.
namespace Ideafixxxer.CsvParser
{
    public class CsvParser
    {
        // Rows of fields; an empty array when the text is not valid CSV.
        public string[][] Parse(string csvText)
        {
            var rows = new List<string[]>();
            try
            {
                using (var p = new TextFieldParser(new StringReader(csvText ?? "")))
                {
                    p.SetDelimiters(",");
                    p.HasFieldsEnclosedInQuotes = true;
                    p.TrimWhiteSpace = false;
                    while (!p.EndOfData) rows.Add(p.ReadFields());
                }
            }
            catch (MalformedLineException) { return new string[0][]; }
            return rows.ToArray();
        }
    }
}

// Stand-in for the UI pack's progress bar (not the real plugin): holds the percentage shown.
public class ProgressBar : MonoBehaviour
{
    public float currentPercent;
}

// Stand-ins for the Simple Health Bar example's scripts (not the real ones): they keep what the
// game manager gives them.
namespace SimpleHealthBar_SpaceshipExample
{
    public class AsteroidController : MonoBehaviour
    {
        public int health, maxHealth;
        public Vector3 force, torque;
        public void Setup(Vector3 force, Vector3 torque) { this.force = force; this.torque = torque; }
    }

    public class HealthPickupController : MonoBehaviour
    {
        public Vector3 force;
        public void Setup(Vector3 force) { this.force = force; }
    }
}
