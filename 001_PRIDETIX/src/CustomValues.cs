/*
 * Keeps a global table of named integer counters that other code sets, reads and tests through
 * small text expressions. ParseConditional checks &&-joined comparisons, and ParseAssignment
 * applies =, +=, -= or ++; both ignore spaces. Keys missing from the table read as 0. Every write
 * made through these methods fires valueUpdatedEvent. Quitting to the menu clears the table
 * through a listener registered before the first scene loads.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

// ReSharper disable CommentTypo

public class CustomValues
{
    // Properties
    public static SecureEvent valueUpdatedEvent { get; private set; } = new SecureEvent();
    /// <summary>
    /// Returns the live dictionary itself, so writes made through it do not fire valueUpdatedEvent.
    /// </summary>
    public static Dictionary<string, int> values => _values;

    // Fields
    private static Dictionary<string, int> _values = new Dictionary<string, int>();
    
    // Methods
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void AddListeners()
    {
        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }
    
    public static bool ParseConditional(string conditional)
    {
        if(string.IsNullOrEmpty(conditional))
        {
            return true;
        }
        
        
        // Parts are only AND-joined, and every part must hold. For example, "coins >= 3 && door ==
        // 1" with coins at 5 and no door entry fails on the second part, because door reads 0.
        string[] parts = conditional.Replace(" ", "").Split(new string[]{ "&&" }, System.StringSplitOptions.None);

        foreach (var part in parts)
        {
            string comparison = ""; 
            // Two-character operators are tested first, because a part containing >= or <= also
            // contains > or <.
            if (part.Contains("=="))
            {
                comparison = "==";
            }
            else if (part.Contains(">="))
            {
                comparison = ">=";
            }
            else if (part.Contains("<="))
            {
                comparison = "<=";
            }
            else if (part.Contains("!="))
            {
                comparison = "!=";
            }
            else if (part.Contains(">"))
            {
                comparison = ">";
            }
            else if (part.Contains("<"))
            {
                comparison = "<";
            }

            // Text left of the operator is the key; text right of it must parse as an int.
            int comparisonAmount = int.Parse(part.Substring(part.IndexOf(comparison) + comparison.Length));
            string valueIDToCheck = part.Substring(0, part.IndexOf(comparison));

            // Absent keys compare as 0 and are not added to the table.
            int valueCurrent = 0;
            if (_values.ContainsKey(valueIDToCheck))
            {
                valueCurrent = _values[valueIDToCheck];
            }

            if (comparison == "==")
            {
                if (valueCurrent != comparisonAmount)
                {
                    return false;
                }
            }
            else if (comparison == ">=")
            {
                if (valueCurrent < comparisonAmount)
                {
                    return false;
                }
            }
            else if (comparison == "<=")
            {
                if (valueCurrent > comparisonAmount)
                {
                    return false;
                }
            }
            else if (comparison == "!=")
            {
                if (valueCurrent == comparisonAmount)
                {
                    return false;
                }
            }
            else if (comparison == ">")
            {
                if (valueCurrent <= comparisonAmount)
                {
                    return false;
                }
            }
            else if (comparison == "<")
            {
                if (valueCurrent >= comparisonAmount)
                {
                    return false;
                }
            } 
        }
        
        return true;
    }
    
    public static void ParseAssignment(string assignment)
    {
        string sanitizedAssignment = assignment.Replace(" ", "");
        
        string operand = "";
        // += and -= are tested before = because both contain =; ++ is reached only when no =
        // appears.
        if (sanitizedAssignment.Contains("+="))
        {
            operand = "+=";
        }
        else if (sanitizedAssignment.Contains("-="))
        {
            operand = "-=";
        }
        else if(sanitizedAssignment.Contains("="))
        {
            operand = "=";
        }
        else if (sanitizedAssignment.Contains("++"))
        {
            operand = "++";
            
            // The key is added at 0 first, so lives++ on a missing key leaves lives at 1.
            string valueIDAL = sanitizedAssignment.Substring(0, sanitizedAssignment.IndexOf(operand));
            if(!_values.ContainsKey(valueIDAL))
            {
                _values.Add(valueIDAL, 0);
            }

            _values[valueIDAL] += 1;
            
            valueUpdatedEvent.Invoke();
            
            return;
        }

        string valueID = sanitizedAssignment.Substring(0, sanitizedAssignment.IndexOf(operand));
        int assignmentAmount = int.Parse(sanitizedAssignment.Substring(sanitizedAssignment.IndexOf(operand) + operand.Length));
        
        // Missing keys start from 0, so "gold -= 2" on an empty table stores -2.
        if(!_values.ContainsKey(valueID))
        {
            _values.Add(valueID, 0);
        }

        if (operand == "+=")
        {
            _values[valueID] += assignmentAmount;
        }
        else if(operand == "-=")
        {
            _values[valueID] -= assignmentAmount;
        }
        else if(operand == "=")
        {
            _values[valueID] = assignmentAmount;
        }
        
        valueUpdatedEvent.Invoke();
    }
    
    public static void SetCustomValue(string valueID, int amount)
    {
        if(!_values.ContainsKey(valueID))
        {
            _values.Add(valueID, 0);
        }

        _values[valueID] = amount;
        valueUpdatedEvent.Invoke();
    }

    public static int GetCustomValue(string valueID)
    {
        if(!_values.ContainsKey(valueID))
        {
            return 0;
        }

        return _values[valueID];
    }
    
    public static void AddToCustomValue(string valueID, int amount)
    {
        // Goes through SetCustomValue, so it fires valueUpdatedEvent exactly once.
        SetCustomValue(valueID, GetCustomValue(valueID) + amount);
    }

    public static void ClearAllValues()
    {
        _values.Clear();
        valueUpdatedEvent.Invoke();
    }
    
    public static void ReplaceAllValues(Dictionary<string, int> newValues)
    {
        // Stores the caller's dictionary itself, not a copy, so later changes the caller makes to
        // it alter these values without firing an event.
        _values = newValues;
        valueUpdatedEvent.Invoke();
    }

    private static void QuitReceived()
    {
        ClearAllValues();
    }
}
