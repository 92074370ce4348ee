/*
 * Holds a name, weight and priority. Sorting uses weight in descending order, while equality and
 * hashing use only the name. As a result, Equals-equal items may compare nonzero, and same-weight
 * items may be unequal.
 */
using System;

internal class RankedItem : IComparable {
    private string name;
    private int weight;
    private int priority;
    
    internal RankedItem(string name, int weight) {
        this.name = name;
        this.weight = weight;
    }

    internal string Name() {
        return this.name;
    }
    
    internal void set_Name(string value) {
        this.name = value;
    }
    
    internal int get_Weight() {
        return this.weight;
    }
    
    internal void set_Weight(int value) {
        this.weight = value;
    }
    
    internal int Priority() {
        return this.priority;
    }
    
    internal void set_Priority(int value) {
        this.priority = value;
    }

    /// <summary>
    /// Returns 1 when the other item is heavier, so weights 5 and 9 sort as 9 then 5. A
    /// non-RankedItem argument throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj) {
        RankedItem num = (RankedItem) obj;
        if (num.get_Weight() > this.get_Weight()) {
            return 1;
        }
        if (num.get_Weight() < this.get_Weight()) {
            return -1;
        }
        return 0;
    }

    public override bool Equals(object obj) {
        RankedItem num = (RankedItem) obj;
        return this.Name().Equals(num.Name());
    }

    public override int GetHashCode() {
        return this.name.GetHashCode();
    }
}
