// Stands in for the TeeChart charting control's language assembly (TeeChart.Languages.dll).
// The program only embeds it and loads it at start (Program.cs); nothing in it is called.
[assembly: System.Reflection.AssemblyDescription("Stand-in for TeeChart.Languages")]
