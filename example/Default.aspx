<%@ Page Language="C#" %>
<%@ Register Assembly="AstoriaExtenders" Namespace="AstoriaExtenders" TagPrefix="astoria" %>
<html>
<head runat="server">
    <title>Albums</title>
    <script type="text/javascript">
        function showAlbums(sender, albums) {
            albums.forEach(function(album) {
                var item = document.createElement('p');
                item.textContent = album.Title + ': ' + album.Photos.map(function(photo) { return photo.Title; }).join(', ');
                sender.get_element().appendChild(item);
            });
        }
    </script>
</head>
<body>
    <form runat="server">
        <asp:ScriptManager runat="server" />
        <asp:Panel ID="Albums" runat="server" />
        <asp:Panel ID="Error" runat="server" style="display: none" />
        <astoria:AstoriaDSExtender runat="server" TargetControlID="Albums" DatabaseURI="http://127.0.0.1:8081/Service.ashx"
            Query="/Albums" ExpandRecord="Photos" PageSize="2" StartPageIndex="1" ErrorPanelId="Error" OnClientDataReady="showAlbums" />
    </form>
</body>
</html>
