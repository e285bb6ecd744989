/*
 * Stores one step's settings within a ProcessTemplate, with defaults set by the constructor.
 */
using System.Collections;

namespace AlmeNia
{
    public class StepTemplate
    {
        internal int stepId;
        internal ArrayList almeniaId;

        internal string stepName;
        internal int stepNumber;
        internal int templateId;

        internal int tf;

        internal bool isFreez;

        internal int triggerLevel;
        internal int samplingRate;
        internal int runingAverage;
        internal int dataExcluded;

        public StepTemplate()
        {
            stepId = 0;
            almeniaId = new ArrayList();
            stepName = "";
            stepNumber = 0;
            templateId = 0;
            tf = 0;
            isFreez = false;
            // These defaults differ from a new StepCurveData, which starts with trigger level 30
            // and sampling interval 100.
            triggerLevel = 150;
            samplingRate = 200;
            runingAverage = 0;
            dataExcluded = 10;
        }
    }
}
