/*
 * Maps one row of a task table read with LINQtoCSV. Each property takes the column named in its
 * CsvColumn attribute, every cell may be empty, and all values stay as strings for later parsing.
 */
using System;
using LINQtoCSV;
public class TaskRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TaskId")]
    public string TaskId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TaskCode")]
    public string TaskCode { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PrerequisiteTask")]
    public string PrerequisiteTask { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Type")]
    public string Type { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableC")]
    public string VariableC { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableD")]
    public string VariableD { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableX")]
    public string VariableX { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableY")]
    public string VariableY { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableS")]
    public string VariableS { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableN")]
    public string VariableN { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableZ")]
    public string VariableZ { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SkipCostGem")]
    public string SkipCostGem { get; set; }

    /// <summary>
    /// The column header is Task1Description, not the property name.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Task1Description")]
    public string TaskDescription { get; set; }
}
