namespace Zallavio.RapidSpell.Grid
{
	/// <summary>
	/// <para>
	/// This namespace contains code that is needed to use RapidSpell and its Ayt functionality 
	/// with DataGridView's.
	/// </para>
	/// <para>
	/// The main class to look at is <see cref="Zallavio.RapidSpell.Grid.DataGridView_AYT_Manager"/>, which is the starting
	/// point to adding RapidSpell spell checking to your DataGridView.
	/// </para>
	/// 
	/// <para>
	/// If you need populate your datagridview via a DataSource please consult the demo 'Connecting to Database' programs in the Csharp and VB.NET
	/// samples - these will show you how to manually bind a typed datatable (generated via the xsd gui) to retreive data from a relational database
	/// unfortunately drag and drop binding a datagridview is not supported due to a design issue in .NET 2.  However the manual databinding that is done
	/// for you via drag and drop will work with AYT in the datagridview if you use the <see cref="Zallavio.RapidSpell.Grid.AYTDataGridViewTextBoxColumn"/>
	/// type columns instead of DataGridViewTextBoxColumn.  Those examples show how to do this.
	/// </para>
	/// </summary>
    class NamespaceDoc
	{
	}
}
