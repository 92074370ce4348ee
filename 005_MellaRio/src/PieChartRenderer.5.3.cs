internal partial struct PieChartRenderer {

	/// <summary>
	/// Returns the first arc index whose range (start mod 360, that plus sweep] holds the angle,
	/// else -1.
	/// </summary>
	private static int FindArcIndex(double[] starts, double[] sweeps, double angle) {	
		for(int i = 0 ; i < starts.Length ; i++){
			if(angle > starts[i] % 360 && angle <= starts[i] % 360 + sweeps[i]){
				return i;
			}
		}
		// Retries for arcs that wrap past 360. For example, start 350 with sweep 30 matches angle
		// 10 as 370.
		angle += 360;
		for(int j = 0 ; j < starts.Length ; j++){
			if(angle > starts[j] % 360 && angle <= starts[j] % 360 + sweeps[j]){
				return j;
			}
		}
		return -1;
	}
}
