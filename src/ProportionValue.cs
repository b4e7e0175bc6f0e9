/*
 * Picks one value at random by weight; each ProportionValue pairs a value with its share of a
 * whole of 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ProportionValue<T> {
    public double Proportion { get; set; }

    public T Value { get; set; }
}

public static class ProportionValue {
    private static Random random = new Random();

    public static ProportionValue<T> Create<T>(double proportion, T value) {
        return new ProportionValue<T>() {
            Proportion = proportion,
            Value = value
        };
    }

    /// <summary>
    /// The draw in [0, 1) is reduced by each share until it falls below one: with shares 0.5 and
    /// 0.5, a draw of 0.7 passes the first and becomes 0.2, which selects the second. Shares
    /// summing to less than 1 can leave the draw unmatched and throw.
    /// </summary>
    public static T ChooseByRandom<T>(this IEnumerable<ProportionValue<T>> collection) {
        var rnd = random.NextDouble();

        foreach (var item in collection) {
            if (rnd < item.Proportion)
                return item.Value;
            rnd -= item.Proportion;
        }

        throw new InvalidOperationException("The proportions in the collection do not add up to 1.");
    }
}
