/*
 * Holds the settings and measured values of one step as plain public fields, including its
 * template and step identifiers, model and step names, trigger and sampling settings, and the t50,
 * p and tf values.
 */
using System;

using System.Collections;
using System.Windows.Forms;
using System.Data.SqlClient;

using AlmeNia;
using AlmeNia.Properties; //PARA ADMINITRAR LAS CULTURAS I, E Y ESPAÑOL  !!!




using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Net.Configuration;



namespace AlmeNia
{
    public struct devices
    {
        public int templateStepId;
        public Int16 stepNumber;
        /// <summary>
        /// Copying the struct copies only this reference, so both copies share one ArrayList.
        /// </summary>
        public ArrayList coupleId;
        public string modelName;
        public string stepName;
        public int triggerLevel;
        public int samplingRate;
        public bool isFreez;
        public int dataExcluded;
        public int runningAverage;
        public Boolean isRepeated;
        public float t50;
        public float p;
        public int tf;


    }
}
