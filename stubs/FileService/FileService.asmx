<%-- Stand-in for the file service: the SOAP endpoint that the client's FileServiceChannel calls. --%>
<%@ WebService Language="C#" Class="Brivato.Erp.FileServer.FileService, FileService" %>
