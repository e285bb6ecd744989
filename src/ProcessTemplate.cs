/*
 * Holds one process template: its product, id, step count and StepTemplate list, with a
 * last-modified stamp set on creation.
 */
using System;
using System.Collections.Generic;

namespace AlmeNia
{
    //Template used in process to launch washings.
    public class ProcessTemplate
    {
        internal int lastUserModId;
        internal long lastDataMod;
        internal string productName;
        internal int templateId;
        internal int steps;

        internal List<StepTemplate> stepTemplateList;

        internal bool isInUse;

        public ProcessTemplate()
        {
            lastUserModId = 0;

            // Seconds since the Unix epoch, read from the local clock, because DateTime.Now is not
            // converted to UTC.
            TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            lastDataMod = (long)span.TotalSeconds;

            productName = "";
            templateId = 0;
            steps = 0;

            stepTemplateList = new List<StepTemplate>();

            isInUse = false;
        }
    }
}
